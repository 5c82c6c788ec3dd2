using System.Collections.Generic;

namespace Common.Time
{
    /// <summary>
    /// A timeline: the engine's frame time scaled by its own time scale, so that world time can be
    /// paused or sped up apart from the UI's.
    /// </summary>
    public class TimeReference
    {
        public TimeReference(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public float TimeScale { get; set; } = 1;

        public float DeltaTime => UnityEngine.Time.deltaTime * TimeScale;
    }

    /// <summary>
    /// The named timelines; a timeline is made the first time its name is asked for.
    /// </summary>
    public class TimeReferencePool
    {
        private static readonly TimeReferencePool INSTANCE = new TimeReferencePool();

        private readonly Dictionary<string, TimeReference> references = new Dictionary<string, TimeReference>();

        public static TimeReferencePool GetInstance()
        {
            return INSTANCE;
        }

        public Maybe<TimeReference> Get(string name)
        {
            if (!references.TryGetValue(name, out TimeReference reference))
            {
                reference = new TimeReference(name);
                references[name] = reference;
            }
            return new Maybe<TimeReference>(reference);
        }
    }
}
