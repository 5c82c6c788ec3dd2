using System.Collections.Generic;
using Common;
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
