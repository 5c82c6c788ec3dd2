/*
 * Applies teacher traits to students at timed intervals. On each update it first finds the first
 * TeachingTraitSystemData and DayTimer components, then acts only once school has started, between
 * 8:00 and 16:59, on each exact ten-minute mark after the first of the hour, advancing the stored
 * segment before processing. For each teacher, early returns skip those without a trait, inactive,
 * without a classroom or not in a class-requiring schedule entry, then a chance roll decides
 * whether to change discipline or a named need for each reserved student who is not skipping
 * class.
 */
using Common;
using CommonEcs;
using Game.Achievements;
using Game.Gui;
using Game.Localization;
using RTC.Core.Extension;
using Unity.Entities;
using Unity.Profiling;
using UnityEngine;

namespace Game {
  public partial class TeachingTraitSystem : SystemBase {

    private EntityQuery dayTimerQuery;
    private EntityQuery systemDataQuery;
    private TileGrid grid;
    private const int START_HOUR_CHECK = 8;
    private const int END_HOUR_CHECK = 16;
    private const int MINUTES_PER_SEGMENT = 10;
    private TeachingTraitSystemData traitSystemData;
    private DayTimer dayTimer;

    protected override void OnCreate() {
      dayTimerQuery = GetEntityQuery(typeof(DayTimer));
      systemDataQuery = GetEntityQuery(typeof(TeachingTraitSystemData));
    }

    protected override void OnUpdate() {
      // Both references stay cached after the first successful Prepare; until then each update
      // retries the lookup and does nothing else.
      if (traitSystemData == null || dayTimer == null) {
        if (!Prepare()) {
          return;
        }
      }
      if (!ShouldProcess()) {
        return;
      }
      // The counter rises before processing, so later frames still showing the same ten-minute
      // mark fail the segment > lastSegment test.
      traitSystemData.lastSegment++;
      Process();
    }

    private bool Prepare() {
      // Only the first component found is used; the data may be cached while no DayTimer exists
      // yet, in which case the next update repeats the whole lookup.
      var systemDataArray = systemDataQuery.ToComponentArray<TeachingTraitSystemData>();
      if (systemDataArray.Length == 0) {
        return false;
      }
      traitSystemData = systemDataArray[0];
      Assertion.AssertNotNull(traitSystemData);
      var dayTimerArray = dayTimerQuery.ToComponentArray<DayTimer>();
      if (dayTimerArray.Length == 0) {
        return false;
      }
      dayTimer = dayTimerArray[0];
      Assertion.AssertNotNull(dayTimer);
      return true;
    }

    private bool ShouldProcess() {
      if (!GameQueries.IS_SCHOOL_STARTED.Execute()) {
        return false;
      }
      var hour = dayTimer.Hour;
      // Hours 8 through 16 qualify, so 16:50 still counts while 17:00 does not.
      if (hour >= START_HOUR_CHECK && hour <= END_HOUR_CHECK) {
        var minutes = dayTimer.Minutes;
        var segment = minutes / MINUTES_PER_SEGMENT;
        // Minutes 0 to 9 give segment 0, which resets the counter for the new hour; after 9:05
        // sets lastSegment to 0, the 9:10 mark (segment 1) can trigger again.
        if (segment == 0) {
          traitSystemData.lastSegment = 0;
          return false;
        }
        // Only exact multiples of ten pass: 9:20 gives segment 2 with remainder 0 and triggers if
        // lastSegment is below 2, while 9:25 fails on the remainder.
        return (minutes % MINUTES_PER_SEGMENT) == 0 && segment > traitSystemData.lastSegment;
      }
      return false;

    }

    /// <summary>
    /// Applies one teacher's trait to the students reserved in that teacher's classroom; every
    /// guard returns early, so nothing changes unless all checks and the chance roll pass.
    /// </summary>
    private static void Process(Teacher teacher) {
      if (teacher.Trait == TeacherTrait.Type.None) {
        return;
      }
      if (!teacher.gameObject.activeSelf) {
        return;
      }
      if (!teacher.HasClassroom) {
        return;
      }
      var schedule = teacher.Schedule;
      if (!schedule.IsInSchool) {
        return;
      }
      if (!schedule.HasEntries) {
        return;
      }
      if (!schedule.IsCurrentScheduleRequiresClass()) {
        return;
      }
      var trait = TeacherTrait.Convert(teacher.Trait);
      if (!WillTriggerTraitEffect(trait.Chance)) {
        return;
      }
      var classroom = ClassroomManager.GetClassroomWithZoneId(teacher.ClassroomZoneId);
      if (classroom == null) {
        return;
      }
      if (!classroom.HasStudents()) {
        return;
      }
      foreach (var slot in classroom.Slots) {
        // Only slots with a non-negative reservee id are processed.
        if (slot.ReserveeStudentId >= 0) {
          // One shared query instance is reused by overwriting its id, so the id has to be set
          // right before each query.
          GetStudentWithId.INSTANCE.StudentId = slot.ReserveeStudentId;
          var student = QueryManager.Query<GetStudentWithId, Student>(GetStudentWithId.INSTANCE);
          if (student.Delinquency.SkippingClass) {
            continue;
          }
          // With no named need the trait changes discipline by the effect's integer part;
          // otherwise it adds the effect to that need as is, or deducts its truncated size, so an
          // effect of -2.7 deducts 2.
          if (trait.AffectedNeed.IsNullOrEmpty()) {
            if (trait.Effect > 0f) {
              student.Discipline.Add((int)trait.Effect);
            }
            else {
              student.Discipline.Deduct((int)Mathf.Abs(trait.Effect));
            }
          }
          else {
            if (trait.Effect > 0f) {
              student.Needs.GetNeed(trait.AffectedNeed).Add(trait.Effect);
            } else {
              student.Needs.GetNeed(trait.AffectedNeed).Deduct((int)Mathf.Abs(trait.Effect));
            }
          }
        }
      }
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so the roll is 1 to 100: a chance of 30
    /// triggers on 30 of 100 values, 100 or more always triggers, and 0 or less never does.
    /// </summary>
    private static bool WillTriggerTraitEffect(int chance) {
      return chance >= Random.Range(1, 101);
    }
  }
}
