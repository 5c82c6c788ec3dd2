using System.Collections.Generic;
using Common;

namespace Game
{
    /// <summary>
    /// The things a student's satisfaction with the school rests on. The string id names its
    /// thoughts ("Satisfaction/Thought.Unhappy.Hunger"); the id is its place in ALL.
    /// </summary>
    public class SatisfactionNeedType
    {
        public static readonly SatisfactionNeedType HUNGER = new SatisfactionNeedType(0, "Hunger");
        public static readonly SatisfactionNeedType BLADDER = new SatisfactionNeedType(1, "Bladder");
        public static readonly SatisfactionNeedType ENERGY = new SatisfactionNeedType(2, "Energy");
        public static readonly SatisfactionNeedType FUN = new SatisfactionNeedType(3, "Fun");
        public static readonly SatisfactionNeedType SOCIAL = new SatisfactionNeedType(4, "Social");
        public static readonly SatisfactionNeedType HYGIENE = new SatisfactionNeedType(5, "Hygiene");
        public static readonly SatisfactionNeedType HEALTH = new SatisfactionNeedType(6, "Health");

        public static readonly SatisfactionNeedType[] ALL = { HUNGER, BLADDER, ENERGY, FUN, SOCIAL, HYGIENE, HEALTH };

        private SatisfactionNeedType(int id, string stringId)
        {
            Id = id;
            StringId = stringId;
        }

        public int Id { get; }

        public string StringId { get; }

        public static SatisfactionNeedType Convert(int id)
        {
            Assertion.Assert(id >= 0 && id < ALL.Length, "Unknown satisfaction need " + id);
            return ALL[id];
        }

        /// <summary>
        /// The type of the string id; null when none has it.
        /// </summary>
        public static SatisfactionNeedType Convert(string stringId)
        {
            foreach (SatisfactionNeedType type in ALL)
            {
                if (type.StringId == stringId)
                {
                    return type;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A student's satisfaction with one thing: from 0 to 100, unhappy at or below its threshold.
    /// </summary>
    public class SatisfactionNeed
    {
        public SatisfactionNeed(int enumId, float value, float threshold)
        {
            EnumId = enumId;
            Value = value;
            Threshold = threshold;
        }

        /// <summary>
        /// The id of its SatisfactionNeedType.
        /// </summary>
        public int EnumId { get; }

        public float Value { get; private set; }

        public float Threshold { get; }

        /// <summary>
        /// Changes it by the amount, within 0 and full.
        /// </summary>
        public void Add(float amount)
        {
            Value = UnityEngine.Mathf.Clamp(Value + amount, 0f, SatisfactionComponentDataWrapper.FULL);
        }
    }
}
