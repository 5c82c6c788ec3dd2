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
            Tile tile = CachedComponent.transform.position.ResolveTile();
            return CachedComponent.HasClassroom && tile?.Zone != null && tile.Zone.Id == CachedComponent.ClassroomZoneId;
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
            Classroom classroom = CachedComponent.HasClassroom ? ClassroomManager.GetClassroomWithZoneId(CachedComponent.ClassroomZoneId) : null;
            if (classroom == null)
            {
                return GoapResult.Failed;
            }
            CachedComponent.Character.MoveTo(classroom.Zone.GetRandomPosition().ResolveTile().Cell.bottomCenterWorldPosition);
            return GoapResult.INPROGRESS;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            return CachedComponent.Character.IsMoving ? GoapResult.INPROGRESS : GoapResult.SUCCESS;
        }

        public override void OnActionOwnerFinished(GoapAgent agent)
        {
            base.OnActionOwnerFinished(agent);
            CachedComponent.Character.StopMoving();
        }
    }

    /// <summary>
    /// The teacher teaches the class of its schedule's entry now, until the entry ends.
    /// </summary>
    [Group("Game.Teacher")]
    public class TeachClass : ComponentAction<Teacher>
    {
        private ScheduleEntry entry;

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            entry = CachedComponent.Schedule.ResolveCurrentSchedule();
            return entry == null ? GoapResult.SUCCESS : GoapResult.INPROGRESS;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            return CachedComponent.Schedule.ResolveCurrentSchedule() == entry ? GoapResult.INPROGRESS : GoapResult.SUCCESS;
        }
    }
}
