using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Whether what the character's schedule has it do now is the activity ("Work", "Lunch").
    /// </summary>
    [Group("Game.Staff")]
    public class IsScheduledActivity : ComponentConditionResolver<Schedule>
    {
        public NamedString activity { get; set; }

        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            ScheduleEntry entry = CachedComponent.ResolveCurrentSchedule();
            return entry != null && entry.SubjectId == activity.Value;
        }
    }

    /// <summary>
    /// Whether the lot has a zone of the type.
    /// </summary>
    [Group("Game.Zone")]
    public class HasZoneOfType : ConditionResolver
    {
        public NamedString zoneType { get; set; }

        protected override bool Resolve(GoapAgent agent)
        {
            return ZoneUtils.GetZonesOfType(zoneType.Value).Count > 0;
        }
    }

    /// <summary>
    /// Whether the staff member has an office.
    /// </summary>
    [Group("Game.Office")]
    public class HasOffice : ComponentConditionResolver<OfficeOccupant>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.HasOffice;
        }
    }

    /// <summary>
    /// Whether the staff member stands in its office.
    /// </summary>
    [Group("Game.Office")]
    public class IsInOffice : ComponentConditionResolver<OfficeOccupant>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            if (!CachedComponent.HasOffice)
            {
                return false;
            }
            Tile tile = CachedComponent.transform.position.ResolveTile();
            return tile?.Zone != null && tile.Zone.Id == CachedComponent.OfficeZoneId;
        }
    }

    /// <summary>
    /// Walks the staff member to a random tile of its office; fails when it has none.
    /// </summary>
    [Group("Game.Office")]
    public class MoveToOffice : ComponentAction<OfficeOccupant>
    {
        private Character character;

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (character == null)
            {
                character = agent.GetRequiredComponent<Character>();
            }
            if (!CachedComponent.HasOffice)
            {
                return GoapResult.Failed;
            }
            Zone office = CachedComponent.CurrentOffice.MatchExplicit(new DelegateFuncOptionMatcher<Zone, Zone>(zone => zone));
            character.MoveTo(office.GetRandomPosition().ResolveTile().Cell.bottomCenterWorldPosition);
            return GoapResult.INPROGRESS;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            return character.IsMoving ? GoapResult.INPROGRESS : GoapResult.SUCCESS;
        }

        public override void OnActionOwnerFinished(GoapAgent agent)
        {
            base.OnActionOwnerFinished(agent);
            character.StopMoving();
        }
    }

    /// <summary>
    /// Keeps the character at what it does while its schedule has it do the activity.
    /// </summary>
    [Group("Game.Staff")]
    public class StayWhileScheduled : ComponentAction<Schedule>
    {
        public NamedString activity { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            return Update(agent);
        }

        public override GoapResult Update(GoapAgent agent)
        {
            ScheduleEntry entry = CachedComponent.ResolveCurrentSchedule();
            return entry != null && entry.SubjectId == activity.Value ? GoapResult.INPROGRESS : GoapResult.SUCCESS;
        }
    }

    /// <summary>
    /// Stays where it is for that many seconds of world time.
    /// </summary>
    [Group("Game.Character")]
    public class Idle : GoapAtomAction
    {
        private WorldDurationTimer timer;

        public NamedFloat duration { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            timer ??= new WorldDurationTimer();
            timer.Reset(duration.Value);
            return GoapResult.INPROGRESS;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            timer.Update();
            return timer.HasElapsed ? GoapResult.SUCCESS : GoapResult.INPROGRESS;
        }
    }
}
