using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A teacher's training: while it trains it is away from the school (its character is off the
    /// lot and it teaches no classes), a day at a time; when the training's days are over it comes
    /// back with its result (the points each subject gained, and a random trait when the training
    /// added one), told in a notice whose click shows the result. Once the result is reviewed it
    /// may train again.
    /// </summary>
    public class TeacherTraining : AcademiaComponent
    {
        private Teacher teacher;
        private int daysLeft;

        private void Awake()
        {
            teacher = GetRequiredComponent<Teacher>();
        }

        public override void ResetStates()
        {
            TrainingInstance = Option<TeacherTrainingInstance>.NONE;
            Result = Option<TeacherTrainingResult>.NONE;
            daysLeft = 0;
        }

        /// <summary>
        /// The training it was sent on, until its result is reviewed.
        /// </summary>
        public Option<TeacherTrainingInstance> TrainingInstance { get; private set; }

        /// <summary>
        /// The result of its training, once it is over and until it is reviewed.
        /// </summary>
        public Option<TeacherTrainingResult> Result { get; private set; }

        public bool IsTraining => TrainingInstance.IsSome && Result.IsNone;

        public void StartTraining(TeacherTrainingInstance instance)
        {
            Assertion.Assert(TrainingInstance.IsNone, "The teacher has a training already");
            TrainingInstance = Option<TeacherTrainingInstance>.Some(instance);
            Result = Option<TeacherTrainingResult>.NONE;
            daysLeft = instance.DurationInDays;
            gameObject.SetActive(false);
            GameSignals.UPDATE_SCHEDULE.Dispatch();
        }

        /// <summary>
        /// A day of the training has passed; after the last it is over.
        /// </summary>
        public void AdvanceDay()
        {
            if (!IsTraining)
            {
                return;
            }
            daysLeft--;
            if (daysLeft > 0)
            {
                return;
            }
            TeacherTrainingInstance instance = TrainingInstance.MatchExplicit(new DelegateFuncOptionMatcher<TeacherTrainingInstance, TeacherTrainingInstance>(value => value));
            Result = Option<TeacherTrainingResult>.Some(Finish(instance));
            gameObject.SetActive(true);
            GameSignals.UPDATE_SCHEDULE.Dispatch();
            NotificationManager.AddNotification("TeacherTraining/Finished", new object[] { teacher.Character.LocalizedName }, true, new OpenResultsFocusResolver(this));
        }

        public void MarkAsReviewed()
        {
            TrainingInstance = Option<TeacherTrainingInstance>.NONE;
            Result = Option<TeacherTrainingResult>.NONE;
        }

        /// <summary>
        /// Saves its training (kind, days, random trait, seminar's subject, effect and days left)
        /// and its result not yet reviewed (the trait's change, the trait and each subject's
        /// points), as attributes of the teacher's element; empty when it has none.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            string training = string.Empty;
            TrainingInstance.Match(instance => training = string.Join(";", instance.Type.Id, instance.DurationInDays, instance.AddRandomTrait,
                instance.Subject?.textId, instance.TotalEffect, daysLeft));
            string result = string.Empty;
            Result.Match(value =>
            {
                var gained = new List<string>();
                foreach (KeyValuePair<Subject, int> entry in value.SubjectsResultMap)
                {
                    gained.Add(entry.Key.textId + ":" + entry.Value);
                }
                result = string.Join(";", (int)value.TraitResultType, (int)value.Trait.TraitType, string.Join(",", gained));
            });
            writer.WriteAttributeString("Training", training);
            writer.WriteAttributeString("TrainingResult", result);
        }

        /// <summary>
        /// A teacher loaded in training is away again for the days it had left.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            string[] training = node.GetAttribute("Training").Split(';');
            if (training.Length > 1)
            {
                int duration = int.Parse(training[1]);
                bool addRandomTrait = bool.Parse(training[2]);
                int effect = int.Parse(training[4]);
                TrainingInstance = Option<TeacherTrainingInstance>.Some(TeacherTrainingType.Convert(byte.Parse(training[0])) == TeacherTrainingType.REVIEW
                    ? TeacherTrainingInstance.Review(duration, addRandomTrait, effect)
                    : TeacherTrainingInstance.Seminar(duration, addRandomTrait, Subject.Convert(training[3]), effect));
                daysLeft = int.Parse(training[5]);
            }
            string[] result = node.GetAttribute("TrainingResult").Split(';');
            if (result.Length > 1)
            {
                var gained = new Dictionary<Subject, int>();
                foreach (string subjectAndPoints in result[2].Split(',', System.StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] pair = subjectAndPoints.Split(':');
                    gained[Subject.Convert(pair[0])] = int.Parse(pair[1]);
                }
                Result = Option<TeacherTrainingResult>.Some(new TeacherTrainingResult(gained, (TeacherTrainingTraitResultType)int.Parse(result[0]),
                    TeacherTrait.Convert((TeacherTrait.Type)int.Parse(result[1]))));
            }
            gameObject.SetActive(!IsTraining);
        }

        private TeacherTrainingResult Finish(TeacherTrainingInstance instance)
        {
            var gained = new Dictionary<Subject, int>();
            foreach (Subject subject in Subject.ALL)
            {
                if (instance.Subject != null && instance.Subject != subject)
                {
                    continue;
                }
                TeacherAbility ability = teacher.Abilities.GetAbility(subject.textId);
                int before = ability.Points;
                ability.AddPoints(instance.TotalEffect);
                gained[subject] = ability.Points - before;
            }

            if (!instance.AddRandomTrait)
            {
                return new TeacherTrainingResult(gained, TeacherTrainingTraitResultType.NO_CHANGE, TeacherTrait.NONE);
            }
            TeacherTrait old = teacher.TraitData;
            TeacherTrait rolled = TeacherTrait.ALL[Random.Range(0, TeacherTrait.ALL.Length)];
            if (rolled == old)
            {
                return new TeacherTrainingResult(gained, TeacherTrainingTraitResultType.NO_CHANGE, TeacherTrait.NONE);
            }
            teacher.TraitData = rolled;
            // Rolling no trait takes its trait away; another trait is gained in its place.
            return rolled == TeacherTrait.NONE
                ? new TeacherTrainingResult(gained, TeacherTrainingTraitResultType.NEGATIVE_CHANGE, old)
                : new TeacherTrainingResult(gained, TeacherTrainingTraitResultType.POSITIVE_CHANGE, rolled);
        }

        /// <summary>
        /// A click on the notice shows the training's result.
        /// </summary>
        private class OpenResultsFocusResolver : INotificationFocusResolver
        {
            private readonly TeacherTraining training;

            public OpenResultsFocusResolver(TeacherTraining training)
            {
                this.training = training;
            }

            public void Focus()
            {
                Common.Signal.Signal signal = GameSignals.OPEN_TRAINING_RESULTS;
                signal.ClearParameters();
                signal.AddParameter("TeacherTraining", training);
                signal.Dispatch();
            }
        }
    }
}
