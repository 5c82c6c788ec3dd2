using System.Collections.Generic;

namespace Common
{
    public static partial class GameEvent
    {
        /// <summary>
        /// The ids of the events not drawn yet.
        /// </summary>
        public class EventDeck
        {
            private readonly List<int> eventIds = new List<int>();

            public int Count => eventIds.Count;

            public void Add(int eventId)
            {
                eventIds.Add(eventId);
            }

            public void Clear()
            {
                eventIds.Clear();
            }

            /// <summary>Takes the id at the index out of the deck.</summary>
            public int Draw(int index)
            {
                int eventId = eventIds[index];
                eventIds.RemoveAt(index);
                return eventId;
            }
        }

        public interface IEventSelectionStrategy
        {
            void Reset();

            Maybe<int> SelectNextEvent(EventDeck deck);
        }

        /// <summary>
        /// Draws the events in a random order; nothing once the deck is empty.
        /// </summary>
        public class DefaultSelectionStrategy : IEventSelectionStrategy
        {
            /// <summary>
            /// The strategy keeps no state of its own; the deck holds what is left.
            /// </summary>
            public void Reset()
            {
            }

            public Maybe<int> SelectNextEvent(EventDeck deck)
            {
                if (deck.Count == 0)
                {
                    return Maybe<int>.Nothing;
                }
                return new Maybe<int>(deck.Draw(UnityEngine.Random.Range(0, deck.Count)));
            }
        }

        /// <summary>
        /// Deals the events of one rarity from a deck, each once until the next reset.
        /// </summary>
        public class EventSelectionManager
        {
            private readonly EventsPool pool;
            private readonly IEventSelectionStrategy strategy;
            private readonly Rarity rarity;
            private readonly EventDeck deck = new EventDeck();

            public EventSelectionManager(EventsPool pool, IEventSelectionStrategy strategy, Rarity rarity)
            {
                this.pool = pool;
                this.strategy = strategy;
                this.rarity = rarity;
            }

            public bool HasMoreEvents => deck.Count > 0;

            public void Reset()
            {
                deck.Clear();
                for (int i = 0; i < pool.Count; i++)
                {
                    EventData data = pool.GetAt(i);
                    if (data.Rarity == rarity)
                    {
                        deck.Add(data.IntId);
                    }
                }
                strategy.Reset();
            }

            public Maybe<int> ResolveNextEvent()
            {
                return strategy.SelectNextEvent(deck);
            }
        }
    }
}
