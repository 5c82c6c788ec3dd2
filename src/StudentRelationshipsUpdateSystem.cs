/*
 * ECS system that drives student romance once loading has finished and school has started. On the
 * first update of each new day, if the shared thresholds are resolved, it resets them and runs
 * daily per-student work: healing broken hearts, and crush confessions limited by a daily budget.
 * It then recomputes each of the four year levels' lovestruck quota and resets the breakup count;
 * that update does nothing else. On other updates, at ten-minute marks within processing hours, it
 * visits each student. The visit relinks relationships by stored id and tries to give lovestruck
 * students a love interest. State is shared through StudentRelationshipData.Instance and
 * previousDay, which the load and year-change signals set.
 */
using UnityEngine;
using UniRx;
using System;
using Common;
using Common.Signal;
using Unity.Entities;

namespace Game
{
    public class StudentRelationshipsUpdateSystem : ComponentSystem
    {
        /// <summary>
        /// Set true only by DESERIALIZATION_DONE, so OnUpdate stays idle until such a signal has
        /// arrived.
        /// </summary>
        private bool isDoneLoading;
        private int maxSegment;
        /// <summary>
        /// Remaining confessions allowed today. It starts at CRUSH_CONFESSION_THRESHOLD and drops
        /// by one per confessing student.
        /// </summary>
        private int confessingStudentsCount;

        private EntityQuery dataQuery;
        private EntityQueryBuilder.F_C<Student> processEachActor;
        private EntityQueryBuilder.F_C<Student> dailyProcess;
        private EntityQuery dayTimerQuery;

        private DayTimer dayTimer;

        protected override void OnCreate()
        {
            GameSignals.DESERIALIZATION_DONE.AddListener(SetLoadingDone);
            GameSignals.DESERIALIZATION_STARTED.AddListener(SetLoadingStarted);
            GameSignals.YEAR_CHANGED.AddListener(ResetYearCounter);

            dataQuery = GetEntityQuery(ComponentType.ReadOnly<Student>());
            dayTimerQuery = GetEntityQuery(ComponentType.ReadOnly<DayTimer>());

            processEachActor = ProcessStudent;
            dailyProcess = ResolveDailyProcesses;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GameSignals.DESERIALIZATION_DONE.RemoveListener(SetLoadingDone);
            GameSignals.DESERIALIZATION_STARTED.RemoveListener(SetLoadingStarted);
            GameSignals.YEAR_CHANGED.RemoveListener(ResetYearCounter);
        }

        private void SetLoadingStarted(ISignalParameters parameters)
        {
            isDoneLoading = false;
            StudentRelationshipData.Instance.ResetThresholds();
        }

        private void SetLoadingDone(ISignalParameters parameters)
        {
            isDoneLoading = true;
            // The handler reads dayTimer without looking it up, so Prepare must already have found
            // it.
            currentHour = dayTimer.Hour;
            // Setting this one below today makes the next update count as a new day and run the
            // daily work.
            previousDay = dayTimer.Day - 1;
        }

        private void ResetYearCounter(ISignalParameters parameters)
        {
            previousDay = dayTimer.Day - 1;
        }

        /// <summary>
        /// Written only by ShouldProcess and SetLoadingDone; the daily branch reads none of them.
        /// </summary>
        private int currentSegmentIndex = int.MinValue;
        private int previousDay = int.MinValue;
        private int currentHour = int.MinValue;
        private int currentMinute = int.MinValue;

        protected override void OnUpdate()
        {
            if (dayTimer == null)
            {
                Prepare();
            }

            var isSchoolStarted = GameQueries.IS_SCHOOL_STARTED.Execute();

            if (!isDoneLoading || !isSchoolStarted)
            {
                return;
            }

            // If thresholds are not resolved, the daily work is skipped, yet previousDay still
            // advances, so it is not retried until the next day.
            if (dayTimer.Day > previousDay)
            {
                if (StudentRelationshipData.Instance.AreThresholdsResolved)
                {
                    StudentRelationshipData.Instance.ResetThresholds();
                    confessingStudentsCount = StudentRelationshipData.CRUSH_CONFESSION_THRESHOLD.Value;

                    Entities
                        .With(dataQuery)
                        .ForEach(dailyProcess);

                    // Year levels 1 to 4 map to threshold indices 0 to 3.
                    for (var i = 1; i <= 4; i++)
                    {
                        var yearLevel = YearLevel.Convert(i);

                        var spawnEveryXStudents = StudentRelationshipData.STUDENT_NUMBER_PER_YEAR_LEVEL_LOVESTRUCK_THRESHOLD.Value;
                        // Integer division: 45 students with one lovestruck per 20 gives 2, while
                        // 15 students gives 0, which is raised to 1.
                        var numberOfStudentsInLevel = yearLevel.StudentCount / spawnEveryXStudents;
                        StudentRelationshipData.Instance.YearLevelThresholds[i - 1] = numberOfStudentsInLevel <= 0 ? 1 : numberOfStudentsInLevel;
                    }

                    StudentRelationshipData.ResetBreakUpCount();
                }

                previousDay = dayTimer.Day;
                // The segment pass never runs on the same update as the daily work.
                return;
            }

            if (!ShouldProcess())
            {
                return;
            }

            Entities
                .With(dataQuery)
                .ForEach(processEachActor);
        }

        private void Prepare()
        {
            var dayTimers = dayTimerQuery.ToComponentArray<DayTimer>();
            if (dayTimers.Length == 0)
            {
                return;
            }

            dayTimer = dayTimers[0];
            Assertion.AssertNotNull(dayTimer);

            // Matches six ten-minute segments per hour.
            maxSegment = 6;
        }

        private void ProcessStudent(Student student)
        {
            var actor = student.StudentRelationshipActor;

            if (!actor.gameObject.activeSelf)
            {
                return;
            }

            if (!actor.Schedule.IsInSchool)
            {
                return;
            }

            // A stored partner id without a linked partner, for example after loading, is resolved
            // by querying the student with that id.
            if (actor.OtherPartyId > -1 && !actor.HasOtherParty)
            {
                // The query object is a shared static instance, so its StudentId must be set
                // immediately before each query.
                GetStudentWithId.INSTANCE.StudentId = actor.OtherPartyId;
                var otherParty = QueryManager.Query<GetStudentWithId, Student>(GetStudentWithId.INSTANCE);
                
                if (otherParty == null)
                {
                    // invalid
                    actor.MarkAsHeartBroken();
                }
                else
                {
                    var otherPartyActor = otherParty.StudentRelationshipActor;
                    
                    if (actor.Role == StudentRelationshipRole.COUPLE)
                    {
                        StudentRelationshipActorComponent.SetRelationship(actor, otherPartyActor);
                    }
                    if (actor.Role == StudentRelationshipRole.CRUSH)
                    {
                        actor.SetLoveInterest(otherPartyActor);
                    }
                }
            }

            // A student already set to confess is not made lovestruck again.
            if (actor.WillConfess)
            {
                return;
            }

            if (actor.Role == StudentRelationshipRole.LOVESTRUCK)
            {
                ResolveStudentLovestruck(student);
            }
        }

        private static void ResolveStudentLovestruck(Student student)
        {
            var actor = student.StudentRelationshipActor;
            // YearLevel is 1-based, while the thresholds array is 0-based.
            var idx = student.YearLevel - 1;
            var yearLevelThreshold = StudentRelationshipData.Instance.YearLevelThresholds[idx];

            // Only a negative value stops matching. A quota of 1 still allows a second match,
            // which takes it from 0 to -1.
            if (yearLevelThreshold < 0)
            {
                return;
            }

            // Roll the dice whether or not we start to lovestrick students
            if (!Comparison.TolerantLesserThanOrEquals(UnityEngine.Random.Range(0f, 1f), StudentRelationshipData.LOVESTRUCK_EVENT_CHANCE.Value))
            {
                return;
            }
            // The orientation change is kept even if no partner is found below.
            if (actor.SexualOrientation == SexualOrientation.STRAIGHT)
            {
                bool isSameSex = Comparison.TolerantLesserThanOrEquals(UnityEngine.Random.Range(0f, 1f), StudentRelationshipData.SAME_SEX_CRUSH_CHANCE.Value);
                if (isSameSex)
                    actor.SexualOrientation = SexualOrientation.BISEXUAL;
            }

            // Counts from 10 down to 0, giving 11 tries. Each rejected candidate uses one try, and
            // the first accepted candidate ends the loop.
            for (var attempts = 10; attempts >= 0; attempts--)
            {
                var student2 = QueryManager.Query<GetRandomAvailableStudent, Student>(GetRandomAvailableStudent.INSTANCE);

                // guard for nonexistent student result, student selected isn't the same as the original
                if (student2 == null || student.StudentId == student2.StudentId || student.YearLevel != student2.YearLevel)
                {
                    continue;
                }
                // A gay student only gets a love interest of the same gender
                if (actor.IsGay && student.Character.GenderIndex != student2.Character.GenderIndex)
                {
                    continue;
                }
                // A straight student only gets a love interest of the other gender
                if (actor.SexualOrientation == SexualOrientation.STRAIGHT && student.Character.GenderIndex == student2.Character.GenderIndex)
                {
                    continue;
                }

                var student2Actor = student2.StudentRelationshipActor;
                if (!StudentRelationshipData.ALLOW_LOVE_TRIANGLES.Value && student2Actor.HasOtherParty)
                {
                    continue;
                }
                if (student2Actor.IsHeartBroken)
                {
                    continue;
                }

                actor.SetLoveInterest(student2Actor);
                // Each match uses up one slot of that year level's quota.
                StudentRelationshipData.Instance.YearLevelThresholds[idx]--;

                break;
            }
        }

        /// <summary>
        /// Healing runs before the budget check, so broken hearts can heal even after the day's
        /// confessions are used up.
        /// </summary>
        private void ResolveDailyProcesses(Student student)
        {
            var actor = student.StudentRelationshipActor;

            // Resolve heart-broken situations
            if (actor.Role == StudentRelationshipRole.HEART_BROKEN)
            {
                if (Comparison.TolerantLesserThanOrEquals(UnityEngine.Random.Range(0f, 1f), StudentRelationshipData.BROKEN_HEART_HEAL_CHANCE.Value))
                {
                    actor.HealHeartBroken();
                }
            }

            // Is there still crushes left to confess?
            if (confessingStudentsCount <= 0)
            {
                return;
            }

            // Resolve crush confessions
            if (actor.Role != StudentRelationshipRole.CRUSH)
            {
                return;
            }

            if (actor.WillConfess)
            {
                return;
            }

            if (Comparison.TolerantLesserThanOrEquals(UnityEngine.Random.Range(0f, 1f), StudentRelationshipData.CRUSH_CONFESSION_CHANCE.Value))
            {
                actor.WillConfess = true;
                confessingStudentsCount--;
            }
        }

        private bool ShouldProcess()
        {
            currentHour = dayTimer.Hour;
            if (!StudentRelationshipData.Instance.IsProcessingTime(currentHour))
            {
                return false;
            }

            currentMinute = dayTimer.Minutes;
            // For example, minute 40 gives index 4.
            currentSegmentIndex = currentMinute / 10;

            // Once LastSegment reaches maxSegment (6), it wraps to 0 and this update is skipped.
            if (StudentRelationshipData.Instance.LastSegment >= maxSegment)
            {
                StudentRelationshipData.Instance.LastSegment = 0;
                return false;
            }

            // Uses >= where LearningSystem uses >, so minute 0 (index 0) qualifies while
            // LastSegment is 0.
            return
                currentMinute % 10 == 0 && currentSegmentIndex >= StudentRelationshipData.Instance.LastSegment;
        }
    }
}
