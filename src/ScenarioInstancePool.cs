/*
 * Caches one ScenarioInstance per ScenarioData, so every caller shares the same goal objects for a
 * scenario.
 */
using System.Collections.Generic;

namespace Game
{
    public class ScenarioInstancePool
    {
        private readonly Dictionary<ScenarioData, ScenarioInstance> map = new Dictionary<ScenarioData, ScenarioInstance>();

        /// <summary>
        /// A first request builds and stores the instance; later requests with the same key return
        /// that same object.
        /// </summary>
        public ScenarioInstance Request(ScenarioData data)
        {
            if (map.TryGetValue(data, out ScenarioInstance instance))
            {
                return instance;
            }

            instance = new ScenarioInstance(data);
            map[data] = instance;
            return instance;
        }
    }
}
