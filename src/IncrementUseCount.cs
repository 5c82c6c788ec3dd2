/*
 * A GOAP action that counts one use of an object at the character's tile. It finds the tile under
 * the character, gets the character slot at that tile's position, takes the first slot entry
 * matching the configured object names and increments that object's UseCountTracker.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.Object")]
    public class IncrementUseCount : ComponentAction<Character>
    {
        public NamedString objectNames { get; set; }
        private string[] objectNamesArray;

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            // The names are turned into a pooled array once and the source value is nulled, so
            // later starts reuse objectNamesArray.
            if (objectNamesArray == null)
            {
                Assertion.AssertNotEmpty(objectNames.Value, agent.gameObject);
                objectNamesArray = StringArraysPool.Request(objectNames.Value);
                objectNames.Value = null;
            }
            Tile tile = TileUtils.Grid.ResolveTileAtWorld(CachedComponent.WorldPosition);
            if (tile == null)
            {
                return GoapResult.Failed;
            }
            CharacterSlot slot = CharacterSlotManager.GET_CHARACTER_SLOT_AT_TILE_POSITION.Execute(tile.Position);
            UseCountTracker useCountTracker = ResolveEntry(slot)?.ObjectData.GetComponent<UseCountTracker>();
            if (useCountTracker != null)
            {
                useCountTracker.Increment();
            }
            // Success is returned even when no entry or tracker was found; only a missing tile
            // fails the action.
            return GoapResult.SUCCESS;
        }

        private CharacterSlotEntry ResolveEntry(CharacterSlot slot)
        {
            if (slot == null)
                return null;
            for (int i = 0; i < objectNamesArray.Length; i++)
            {
                CharacterSlotEntry entry = slot.GetEntry(objectNamesArray[i]);
                if (entry != null)
                    return entry;
            }
            return null;
        }
    }
}
