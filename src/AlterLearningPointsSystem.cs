/*
 * Handles an AlterLearningPoints signal by adding a whole-number change to one subject's learning
 * points, either for every entity that has both Student and SubjectLearning, or only for those in
 * one year level. OnDispatch chooses the path from affectAllYearLevels. Each path converts the
 * numeric subject id to a Subject, loads its textId and the change into a reusable processor, then
 * runs a cached ForEach delegate over learningQuery. Processor fields persist between dispatches,
 * so Init must run right before each iteration. Both paths end in the shared static Apply.
 */
using Common;
using CommonEcs;
using Game;
using Game.CharacterGlue;
using UnityEngine;
using Unity.Entities;
using Game.CoreGlue.Zone;

namespace Game
{
    /// <summary>
    /// Signal payload; yearLevel is read only when affectAllYearLevels is false, and a negative
    /// changeAmount lowers points because Apply adds it.
    /// </summary>
    public readonly struct AlterLearningPoints : IComponentData
    {
        public readonly int subjectId;
        public readonly int changeAmount;
        public readonly int yearLevel;
        public readonly bool affectAllYearLevels;

        public AlterLearningPoints(int subjectId, int changeAmount, int yearLevel, bool affectAllYearLevels)
        {
            this.subjectId = subjectId;
            this.changeAmount = changeAmount;
            this.yearLevel = yearLevel;
            this.affectAllYearLevels = affectAllYearLevels;
        }
    }

    public class AlterLearningPointsSystem : SignalHandlerSystem<AlterLearningPoints, AlterLearningPointsSystem>
    {
        /// <summary>
        /// Requires both Student and SubjectLearning, so even the apply-to-all path skips entities
        /// without a Student.
        /// </summary>
        private EntityQuery learningQuery;
        private readonly ApplyToAllProcessor applyToAllProcessor = new ApplyToAllProcessor();
        private readonly ApplyToAYearLevelProcessor applyToAYearLevelProcessor = new ApplyToAYearLevelProcessor();
        /// <summary>
        /// Bound once in OnCreate to the processors' Execute methods and reused on every dispatch,
        /// so each ForEach receives the same delegate instance.
        /// </summary>
        private EntityQueryBuilder.F_C<SubjectLearning> applyToAllForeach;
        private EntityQueryBuilder.F_CC<Student, SubjectLearning> applyToAYearLevelForeach;

        protected override void OnCreate()
        {
            base.OnCreate();
            learningQuery = GetEntityQuery(typeof(Student), typeof(SubjectLearning));
            applyToAllForeach = applyToAllProcessor.Execute;
            applyToAYearLevelForeach = applyToAYearLevelProcessor.Execute;
        }

        protected override void OnDispatch(Entity entity, AlterLearningPoints parameter)
        {
            if (parameter.affectAllYearLevels)
            {
                ApplyToAll(in parameter);
            }
            else
            {
                ApplyToAYearLevel(in parameter);
            }
        }

        private void ApplyToAll(in AlterLearningPoints parameter)
        {
            // The resulting Subject's textId, not the numeric id, is the key that Apply uses to
            // look up learning data.
            Subject subject = Subject.Convert(parameter.subjectId);

            // Must come before ForEach, because the cached delegate only reads what Init stored on
            // the processor.
            applyToAllProcessor
                .Init(subject.textId, parameter.changeAmount);
            
            Entities
                .With(learningQuery)
                .ForEach(applyToAllForeach);
        }

        private void ApplyToAYearLevel(in AlterLearningPoints parameter)
        {
            Subject subject = Subject.Convert(parameter.subjectId);
            
            applyToAYearLevelProcessor
                .Init(subject.textId, parameter);
            
            Entities
                .With(learningQuery)
                .ForEach(applyToAYearLevelForeach);
        }

        /// <summary>
        /// A single instance is shared by every dispatch, so its fields keep the previous signal's
        /// values until Init overwrites them.
        /// </summary>
        private class ApplyToAllProcessor
        {
            private string subjectId;
            private int changeAmount;

            public void Init(string subjectId, int changeAmount)
            {
                this.subjectId = subjectId;
                this.changeAmount = changeAmount;
            }

            /// <summary>
            /// Called once per entity matched by learningQuery and applies the change regardless of
            /// year level.
            /// </summary>
            public void Execute(SubjectLearning learning)
            {
                Apply(learning, subjectId, changeAmount);
            }
        }
        
        private class ApplyToAYearLevelProcessor
        {
            private string subjectId;
            /// <summary>
            /// Keeps the whole signal so Execute can read both yearLevel and changeAmount.
            /// </summary>
            private AlterLearningPoints parameter;

            public void Init(string subjectId, AlterLearningPoints parameter)
            {
                this.subjectId = subjectId;
                this.parameter = parameter;
            }

            public void Execute(Student student, SubjectLearning learning)
            {
                // With yearLevel 2, only students whose YearLevel is 2 are changed and all others
                // are left as they are.
                if (student.YearLevel == parameter.yearLevel)
                {
                    Apply(learning, subjectId, parameter.changeAmount);
                }
            }
        }

        /// <summary>
        /// Adds the change to the Points of the entry found for the subject key; for example, 10
        /// points with a change of -3 become 7.
        /// </summary>
        private static void Apply(SubjectLearning learning, string subject, int changeAmount)
        {
            learning.GetLearningData(subject).Points += changeAmount;
        }
    }
}
