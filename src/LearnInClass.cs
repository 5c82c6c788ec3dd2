/*
 * GOAP action for a student attending class. Each Start caches the student's components once and
 * rolls 0–100 against a check built from motivation and the teacher's ability in the current
 * scheduled subject. It then adds BASE_LEARNING to that subject, plus one segment's worth of
 * points when the roll passes. On a pass it also shows either an unhappy thought or a thought
 * bubble for the subject. The per-segment amount is computed lazily from
 * StudentManager.LearningPointsPerDay / 5 and is shared by all instances.
 */
using UnityEngine;
using System;
using Game;
using Common;
using GoapBrain;

namespace Game
{
    [Group("Game.Subject")]
    public class LearnInClass : ComponentAction<Student>
    {
        private Schedule schedule;
        private Motivation motivation;
        private SubjectLearning learning;
        private ThoughtBubbleHandler thoughtBubble;

        private const float BASE_LEARNING = 0.2f;
        /// <summary>
        /// A negative sentinel means not yet computed. The field is static, so the first Start in
        /// any instance sets it for all of them.
        /// </summary>
        private static float LEARNING_POINTS_PER_SEGMENT = float.MinValue;

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start (agent);

            CacheComponents();

            if(LEARNING_POINTS_PER_SEGMENT < 0f)
            {
                LEARNING_POINTS_PER_SEGMENT = StudentManager.LearningPointsPerDay / 5f;
                Assertion.Assert(LEARNING_POINTS_PER_SEGMENT > 0f, null);
            }
            
            var currentScheduleEntry = schedule.ResolveCurrentSchedule ();
            // The integer overload excludes the upper bound, so the roll is 0 to 100 inclusive.
            var roll = UnityEngine.Random.Range (0, 101);

            // Low rolls pass. With motivation 60 (30) and teacher ability 80 (40), the check is
            // 70, so rolls 0–70 (71 of 101 values) earn the extra points.
            if (roll > ComputePerformanceCheckValue (currentScheduleEntry))
            {
                learning.AddPoints (currentScheduleEntry.SubjectId, BASE_LEARNING);
            }
            else
            {
                learning.AddPoints (currentScheduleEntry.SubjectId, BASE_LEARNING + LEARNING_POINTS_PER_SEGMENT);
                if (CachedComponent.ShouldShowUnhappyThought)
                {
                    CachedComponent.ShowUnhappyThought();
                }
                else
                {
                    thoughtBubble.Show(currentScheduleEntry.SubjectId, false);
                }
            }
            return GoapResult.INPROGRESS;
        }


        private void CacheComponents()
        {
            if(schedule == null)
            {
                schedule = CachedComponent.Schedule;
            }

            if(motivation == null)
            {
                motivation = CachedComponent.Motivation;
            }

            if(thoughtBubble == null)
            {
                thoughtBubble = CachedComponent.ThoughtBubbleHandler;
            }

            if(learning == null)
            {
                learning = CachedComponent.SubjectLearning;
            }
        }
        
        private float ComputePerformanceCheckValue(ScheduleEntry scheduleEntry)
        {
            // Evaluated as (Value / 100) * 50, so a motivation of 100 contributes 50.
            var motivationValue = motivation.Value / 100f*50;

            var teacher = TeachersManager.FindTeacher(scheduleEntry);

            // guard for -1, non-existent teacher
            if(teacher == null)
            {
                // With no teacher, only motivation counts, so the check is at most 50 for
                // motivation up to 100.
                return motivationValue;
            }

            var subjectId = scheduleEntry.SubjectId;
            var teacherAbility = teacher.Abilities.GetAbility(subjectId);
            Assertion.AssertNotNull(teacherAbility, subjectId, teacher.gameObject);

            // Same scaling as motivation. If both are 100 the check is 100, and since the roll
            // never exceeds 100 it always passes.
            var teacherAbilityValue = (teacherAbility.PointWithBonus / 100f*50f);

            return motivationValue + teacherAbilityValue;
        }
    }
}
