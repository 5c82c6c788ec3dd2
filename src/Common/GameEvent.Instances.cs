/*
 * Wraps the authored event data for play. EventInstanceManager builds one EventInstance per pool
 * event, keyed by IntId, and each EventInstance builds one OptionInstance per authored option.
 * Their properties evaluate requirements, costs and effects against the current state on every
 * read, and nothing is cached. HasSelectableOption combines PassedRequirements and CanAfford.
 * PayCosts and ApplyEffects act without testing either, so callers check before calling them.
 */
using System.Collections.Generic;

namespace Common
{
    public static partial class GameEvent
    {
        /// <summary>
        /// An event as it stands in the running game: its data, with its requirements checked on
        /// the current state.
        /// </summary>
        public class EventInstance
        {
            private readonly List<OptionInstance> options = new List<OptionInstance>();

            public EventInstance(EventData data)
            {
                Data = data;
                // Options are wrapped in authored order, so an index into Options matches the same
                // index into Data.Options.
                for (int i = 0; i < data.Options.Count; i++)
                {
                    options.Add(new OptionInstance(data.Options[i]));
                }
            }

            public EventData Data { get; }

            public int IntId => Data.IntId;

            public IReadOnlyList<OptionInstance> Options => options;

            /// <summary>
            /// Recomputed on every read, because requirements are evaluated against the current
            /// state rather than stored.
            /// </summary>
            public bool AreAllRequirementsMet => AllMet(Data.Requirements);

            /// <summary>True when the player can pick at least one option now.</summary>
            public bool HasSelectableOption
            {
                get
                {
                    // Stops at the first option that passes both checks. An event with no options
                    // gives false.
                    for (int i = 0; i < options.Count; i++)
                    {
                        if (options[i].PassedRequirements && options[i].CanAfford)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// An option of a running event.
        /// </summary>
        public class OptionInstance
        {
            public OptionInstance(OptionData data)
            {
                Data = data;
            }

            public OptionData Data { get; }

            public IReadOnlyList<Requirement> Requirements => Data.Requirements;

            public IReadOnlyList<Cost> Costs => Data.Costs;

            public IReadOnlyList<Effect> Effects => Data.Effects;

            /// <summary>True when its requirements are met and each of its effects can apply.</summary>
            public bool PassedRequirements
            {
                get
                {
                    // Effects are checked before requirements. A single effect that cannot apply
                    // makes the option unselectable even when every requirement is met. With no
                    // effects and no requirements, the result is true.
                    for (int i = 0; i < Effects.Count; i++)
                    {
                        if (!Effects[i].CanApply)
                        {
                            return false;
                        }
                    }
                    return AllMet(Data.Requirements);
                }
            }

            public bool CanAfford
            {
                get
                {
                    // Stops at the first cost that cannot be afforded. An option with no costs
                    // counts as affordable.
                    for (int i = 0; i < Costs.Count; i++)
                    {
                        if (!Costs[i].CanAfford)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }

            /// <summary>
            /// Pays each cost in list order without consulting CanAfford.
            /// </summary>
            public void PayCosts()
            {
                for (int i = 0; i < Costs.Count; i++)
                {
                    Costs[i].Pay();
                }
            }

            /// <summary>
            /// Applies each effect in list order without rechecking CanApply.
            /// </summary>
            public void ApplyEffects()
            {
                for (int i = 0; i < Effects.Count; i++)
                {
                    Effects[i].Apply();
                }
            }
        }

        /// <summary>
        /// One instance per event of a pool, found by the event's int id.
        /// </summary>
        public class EventInstanceManager
        {
            private readonly Dictionary<int, EventInstance> instances = new Dictionary<int, EventInstance>();

            public EventInstanceManager(EventsPool pool)
            {
                for (int i = 0; i < pool.Count; i++)
                {
                    EventData data = pool.GetAt(i);
                    // Assignment by index, rather than Add, means a duplicate IntId replaces the
                    // earlier instance instead of throwing. Only the last event in pool order with
                    // that id stays reachable.
                    instances[data.IntId] = new EventInstance(data);
                }
            }

            /// <summary>
            /// The set of instances is fixed when the manager is built. An IntId that no pool event
            /// had then gives NONE.
            /// </summary>
            public Option<EventInstance> Get(int intId)
            {
                return instances.TryGetValue(intId, out EventInstance instance) ? Option<EventInstance>.Some(instance) : Option<EventInstance>.NONE;
            }
        }

        /// <summary>
        /// Returns true for an empty list. Otherwise it stops at the first requirement whose IsMet
        /// is false, so later requirements are not evaluated.
        /// </summary>
        private static bool AllMet(IReadOnlyList<Requirement> requirements)
        {
            for (int i = 0; i < requirements.Count; i++)
            {
                if (!requirements[i].IsMet())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
