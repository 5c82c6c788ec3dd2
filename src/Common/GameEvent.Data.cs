/*
 * Holds the authored events as serialized data. Each EventData carries its ids, text term ids,
 * rarity, requirements and its list of OptionData. Each OptionData carries a probability, outcome
 * texts, a link to a following event, and its own requirements, costs and effects. EventsPool is
 * an asset that keeps the events in authored order and finds one by string id. None of these
 * classes change their values once loaded; the running game wraps them in instance types that
 * check and apply them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public static partial class GameEvent
    {
        /// <summary>
        /// An authored event. Texts are term ids under "Events/".
        /// </summary>
        [System.Serializable]
        public class EventData
        {
            [SerializeField]
            private string id;

            /// <summary>
            /// A numeric key kept beside the string id. EventInstanceManager keys its instances by
            /// this value, so it should differ between events of the same pool.
            /// </summary>
            [SerializeField]
            private int intId;

            [SerializeField]
            private string nameId;

            [SerializeField]
            private string descriptionId;

            [SerializeField]
            private string iconId;

            [SerializeField]
            private bool recurring;

            [SerializeField]
            private Rarity rarity;

            [SerializeField]
            private List<Requirement> requirements = new List<Requirement>();

            [SerializeField]
            private List<OptionData> options = new List<OptionData>();

            public string Id => id;

            public int IntId => intId;

            public string NameId => nameId;

            public string DescriptionId => descriptionId;

            public string IconId => iconId;

            /// <summary>A recurring event may happen more than once a year.</summary>
            public bool Recurring => recurring;

            public Rarity Rarity => rarity;

            public IReadOnlyList<Requirement> Requirements => requirements;

            public IReadOnlyList<OptionData> Options => options;
        }

        /// <summary>
        /// An authored option of an event. The true outcome happens with its probability, from 0
        /// to 100; only then are the effects applied.
        /// </summary>
        [System.Serializable]
        public class OptionData
        {
            /// <summary>
            /// Sentinel for an option with no following event. childEventId starts at this value,
            /// so an option authored without a child reports HasChildEvent as false.
            /// </summary>
            private const int NO_CHILD_EVENT = -1;

            [SerializeField]
            private string descriptionId;

            /// <summary>
            /// Defaults to 100, the top of its range, so a newly authored option starts with a
            /// certain true outcome.
            /// </summary>
            [SerializeField]
            private int trueOutcomeProbability = 100;

            [SerializeField]
            private string trueOutcomeTextId;

            [SerializeField]
            private string falseOutcomeTextId;

            /// <summary>
            /// Stays at NO_CHILD_EVENT for an option that leads nowhere.
            /// </summary>
            [SerializeField]
            private int childEventId = NO_CHILD_EVENT;

            [SerializeField]
            private List<Requirement> requirements = new List<Requirement>();

            [SerializeField]
            private List<Cost> costs = new List<Cost>();

            [SerializeField]
            private List<Effect> effects = new List<Effect>();

            public string DescriptionId => descriptionId;

            public int TrueOutcomeProbability => trueOutcomeProbability;

            public string TrueOutcomeTextId => trueOutcomeTextId;

            public string FalseOutcomeTextId => falseOutcomeTextId;

            /// <summary>The event that follows this option, on the next event roll.</summary>
            public bool HasChildEvent => childEventId != NO_CHILD_EVENT;

            public int ChildEventId => childEventId;

            public IReadOnlyList<Requirement> Requirements => requirements;

            public IReadOnlyList<Cost> Costs => costs;

            public IReadOnlyList<Effect> Effects => effects;
        }

        /// <summary>
        /// The authored events.
        /// </summary>
        public class EventsPool : ScriptableObject
        {
            [SerializeField]
            private List<EventData> events = new List<EventData>();

            public int Count => events.Count;

            /// <summary>
            /// Valid indices run from 0 to Count - 1. List indexing throws
            /// ArgumentOutOfRangeException outside that range.
            /// </summary>
            public EventData GetAt(int index)
            {
                return events[index];
            }

            /// <summary>
            /// Searches in list order and wraps the first event whose Id equals id. Of two events
            /// sharing an id, only the earlier one is found. When none matches, Maybe.Nothing comes
            /// back instead of null.
            /// </summary>
            public Maybe<EventData> Find(string id)
            {
                for (int i = 0; i < events.Count; i++)
                {
                    if (events[i].Id == id)
                    {
                        return new Maybe<EventData>(events[i]);
                    }
                }
                return Maybe<EventData>.Nothing;
            }
        }
    }
}
