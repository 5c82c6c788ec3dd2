/*
 * Helpers for breaking durable objects picked at random from a list of tile data ids.
 * BreakRandomFromList calls BreakRandom repeatedly. BreakRandom picks a random id, asks
 * DurabilityManager for that id's objects and picks one at random; if the object is not already
 * broken, it forces the break and dispatches RESOLVE_DURABILITY_VIEW with it.
 * CanBreakRandomObjects adds up the unbroken objects of every id through ResolveBreakableCount, so
 * callers can check first.
 */
using Common;
using UnityEngine;

namespace Game {
    public static class BreakObjectsUtils {
        public static void BreakRandomFromList(string[] tileDataIds, int count)
        {
            // This counts successful breaks so far, not breaks still owed.
            int remaining = 0;
            // Attempts are capped at ten per wanted break, because a random pick can land on an id
            // with no objects or on a broken object. With count 3 the loop stops after 30 tries
            // even if fewer than 3 objects broke.
            int tries = count * 10;
            Assertion.Assert(tries > 0);
            for (int i = 0; i < tries; i++) {
                if (BreakRandom(tileDataIds)) {
                    remaining++;
                    if (remaining >= count) {
                        break;
                    }
                }
            }
        }

        static bool BreakRandom(string[] tileDataIds)
        {
            // The array must not be empty, since index 0 of an empty array is out of range.
            int index = Random.Range(0, tileDataIds.Length);

            var tileId = tileDataIds[index];
            var objectsData = DurabilityManager.GET_OBJECTS_WITH_DURABILITY.Execute(tileId);
            if (objectsData.HasValue) {
                var values = objectsData.Value;
                if (values.IsEmpty) {
                    return false;
                }
                int randomIndex = UnityEngine.Random.Range(0, values.Count);
                var item = values[randomIndex];
                if (item.BrokenState == DurabilityState.BROKEN) {
                    return false;
                }

                item.ForceBreak();
                var signal = GameSignals.RESOLVE_DURABILITY_VIEW;
                // The signal is a shared static object, so parameters from an earlier dispatch are
                // cleared before the object is added.
                signal.ClearParameters();
                signal.AddParameter("Durability", item);
                signal.Dispatch();
                return true;
            }
            return false;
        }

        public static bool CanBreakRandomObjects(string[] tileDataIds, int count)
        {
            int remaining = 0;

            for (int i = 0; i < tileDataIds.Length; i++) {
                remaining += ResolveBreakableCount(tileDataIds[i]);
            }

            return remaining >= count;
        }

        static int ResolveBreakableCount(string tileDataId)
        {
            var objectsData = DurabilityManager.GET_OBJECTS_WITH_DURABILITY.Execute(tileDataId);
            if (!objectsData.HasValue) {
                return 0;
            }
            var values = objectsData.Value;
            int count = values.Count;
            int remaining = 0;

            for (int i = 0; i < count; i++) {
                if (values[i].BrokenState != DurabilityState.BROKEN) {
                    remaining++;
                }
            }

            return remaining;
        }
    }
}
