/*
 * Counts how many placed objects carry electricity or water finance. Each count first queries the
 * list of matching object names and then adds up the per-name object counts.
 */
using Common;
using Game.AStar.Trigger;

namespace Game
{
    public static class EventUtils
    {
        /// <summary>
        /// Recomputed by running the queries on every access. For example, two matching names with
        /// 3 and 5 objects give 8, and no matching names give 0.
        /// </summary>
        public static int ElectricObjectsCount
        {
            get
            {
                ReadOnlySimpleList<string> list = GameQueries.GET_OBJECT_NAMES_WITH_ELECTRICITY_FINANCE.Execute();
                int res = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    res += GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(list[i]));
                }
                return res;
            }
        }

        public static int WaterObjectsCount
        {
            get
            {
                ReadOnlySimpleList<string> list = GameQueries.GET_OBJECT_NAMES_WITH_WATER_FINANCE.Execute();
                int res = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    res += GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(list[i]));
                }
                return res;
            }
        }
    }
}
