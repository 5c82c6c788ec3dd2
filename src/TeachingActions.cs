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
    /// Whether the teacher stands in the classroom of its class now.
    /// </summary>
    [Group("Game.Teacher")]
    public class IsInClassroom : ComponentConditionResolver<Teacher>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.HasClassroom && ClassroomWalk.StandsIn(CachedComponent, CachedComponent.ClassroomZoneId);
        }
    }

    /// <summary>
    /// Walks the teacher to a random tile of the classroom of its class now; fails when it has
    /// no class.
    /// </summary>
    [Group("Game.Teacher")]
    public class MoveToClassroom : ComponentAction<Teacher>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            return ClassroomWalk.Start(CachedComponent.Character, CachedComponent.HasClassroom, CachedComponent.ClassroomZoneId);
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
    /// Whether the student stands in its classroom.
    /// </summary>
    [Group("Game.Student")]
    public class IsInOwnClassroom : ComponentConditionResolver<Student>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.HasClass && ClassroomWalk.StandsIn(CachedComponent, CachedComponent.ClassroomZoneId);
        }
    }

    /// <summary>
    /// Walks the student to a random tile of its classroom; fails when it has no seat.
    /// </summary>
    [Group("Game.Student")]
    public class MoveToOwnClassroom : ComponentAction<Student>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            return ClassroomWalk.Start(CachedComponent.Character, CachedComponent.HasClass, CachedComponent.ClassroomZoneId);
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
    /// its classroom's zone, and its walk to a random tile of that classroom.
    /// </summary>
    internal static class ClassroomWalk
    {
        public static bool StandsIn(UnityEngine.Component character, int classroomZoneId)
        {
            Tile tile = character.transform.position.ResolveTile();
            return tile?.Zone != null && tile.Zone.Id == classroomZoneId;
        }

        /// <summary>
        /// Fails when the character has no classroom, or its classroom has gone.
        /// </summary>
        public static GoapResult Start(Character character, bool hasClassroom, int classroomZoneId)
        {
            Classroom classroom = hasClassroom ? ClassroomManager.GetClassroomWithZoneId(classroomZoneId) : null;
            if (classroom == null)
            {
                return GoapResult.Failed;
            }
            character.MoveTo(classroom.Zone.GetRandomPosition().ResolveTile().Cell.bottomCenterWorldPosition);
            return GoapResult.INPROGRESS;
        }

        public static GoapResult Update(Character character)
        {
            return character.IsMoving ? GoapResult.INPROGRESS : GoapResult.SUCCESS;
        }
    }
}
