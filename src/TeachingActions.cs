using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Whether the teacher's schedule has it teach a class now.
    /// </summary>
    [Group("Game.Teacher")]
    public class HasClassNow : ComponentConditionResolver<Teacher>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.HasClassroom && ClassroomManager.GetClassroomWithZoneId(CachedComponent.ClassroomZoneId) != null;
        }
    }

    /// <summary>
    /// Whether the teacher stands in the classroom (or special room) of its class now.
    /// </summary>
    [Group("Game.Teacher")]
    public class IsInClassroom : ComponentConditionResolver<Teacher>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.HasClassroom && ClassroomWalk.StandsIn(CachedComponent, CachedComponent.ClassroomZoneId, CachedComponent.Schedule);
        }
    }

    /// <summary>
    /// Walks the teacher to a random tile of the classroom (or special room) of its class now;
    /// fails when it has no class.
    /// </summary>
    [Group("Game.Teacher")]
    public class MoveToClassroom : ComponentAction<Teacher>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            return ClassroomWalk.Start(CachedComponent.Character, CachedComponent.HasClassroom, CachedComponent.ClassroomZoneId, CachedComponent.Schedule);
        }

        public override GoapResult Update(GoapAgent agent)
        {
            return ClassroomWalk.Update(CachedComponent.Character);
        }

        public override void OnActionOwnerFinished(GoapAgent agent)
        {
            base.OnActionOwnerFinished(agent);
            CachedComponent.Character.StopMoving();
        }
    }

    /// <summary>
    /// The character keeps at what its schedule has it do now (teaching, attending a class) until
    /// that entry ends.
    /// </summary>
    [Group("Game.Schedule")]
    public class StayForCurrentEntry : ComponentAction<Schedule>
    {
        private ScheduleEntry entry;

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            entry = CachedComponent.ResolveCurrentSchedule();
            return entry == null ? GoapResult.SUCCESS : GoapResult.INPROGRESS;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            return CachedComponent.ResolveCurrentSchedule() == entry ? GoapResult.INPROGRESS : GoapResult.SUCCESS;
        }
    }

    /// <summary>
    /// Whether the character's schedule has it at a class of the curriculum now.
    /// </summary>
    [Group("Game.Schedule")]
    public class IsClassTime : ComponentConditionResolver<Schedule>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.IsCurrentScheduleRequiresClass();
        }
    }

    /// <summary>
    /// Whether it is the character's school day (from its first entry to the end of its last).
    /// </summary>
    [Group("Game.Schedule")]
    public class IsInSchoolHours : ComponentConditionResolver<Schedule>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.IsInSchool;
        }
    }

    /// <summary>
    /// Whether the student has a seat in a classroom.
    /// </summary>
    [Group("Game.Student")]
    public class HasSeat : ComponentConditionResolver<Student>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.HasClass;
        }
    }

    /// <summary>
    /// Whether the student stands in its classroom (or the special room of its class now).
    /// </summary>
    [Group("Game.Student")]
    public class IsInOwnClassroom : ComponentConditionResolver<Student>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.HasClass && ClassroomWalk.StandsIn(CachedComponent, CachedComponent.ClassroomZoneId, CachedComponent.Schedule);
        }
    }

    /// <summary>
    /// Walks the student to a random tile of its classroom (or the special room of its class now);
    /// fails when it has no seat.
    /// </summary>
    [Group("Game.Student")]
    public class MoveToOwnClassroom : ComponentAction<Student>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            return ClassroomWalk.Start(CachedComponent.Character, CachedComponent.HasClass, CachedComponent.ClassroomZoneId, CachedComponent.Schedule);
        }

        public override GoapResult Update(GoapAgent agent)
        {
            return ClassroomWalk.Update(CachedComponent.Character);
        }

        public override void OnActionOwnerFinished(GoapAgent agent)
        {
            base.OnActionOwnerFinished(agent);
            CachedComponent.Character.StopMoving();
        }
    }

    /// <summary>
    /// What the teachers' and the students' classroom actions share: whether a character stands in
    /// the zone where its class is held now (the special room of its schedule's entry when it has
    /// one, else its classroom), and its walk to a random tile of that zone.
    /// </summary>
    internal static class ClassroomWalk
    {
        public static bool StandsIn(UnityEngine.Component character, int classroomZoneId, Schedule schedule)
        {
            Tile tile = character.transform.position.ResolveTile();
            Zone specialZone = schedule.ResolveCurrentSchedule()?.SpecialZone;
            return tile?.Zone != null && (specialZone == null ? tile.Zone.Id == classroomZoneId : tile.Zone == specialZone);
        }

        /// <summary>
        /// Fails when the character has no classroom, or its classroom has gone.
        /// </summary>
        public static GoapResult Start(Character character, bool hasClassroom, int classroomZoneId, Schedule schedule)
        {
            Classroom classroom = hasClassroom ? ClassroomManager.GetClassroomWithZoneId(classroomZoneId) : null;
            if (classroom == null)
            {
                return GoapResult.Failed;
            }
            Zone zone = schedule.ResolveCurrentSchedule()?.SpecialZone ?? classroom.Zone;
            character.MoveTo(zone.GetRandomPosition().ResolveTile().Cell.bottomCenterWorldPosition);
            return GoapResult.INPROGRESS;
        }

        public static GoapResult Update(Character character)
        {
            return character.IsMoving ? GoapResult.INPROGRESS : GoapResult.SUCCESS;
        }
    }
}
