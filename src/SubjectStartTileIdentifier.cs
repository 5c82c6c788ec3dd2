/*
 * A tile is a goal only when UnblockedTileIdentifier accepts it and it belongs to the zone passed
 * to Init.
 */
using ShadowStar.AStar;

namespace Game
{
    public class SubjectStartTileIdentifier : GoalIdentifier<Tile>
    {
        private Zone subjectZone;

        public void Init(Zone subjectZone)
        {
            this.subjectZone = subjectZone;
        }

        public bool IsGoal(Tile position)
        {
            return UnblockedTileIdentifier.Instance.IsGoal(position) && position.Zone == subjectZone;
        }
    }
}
