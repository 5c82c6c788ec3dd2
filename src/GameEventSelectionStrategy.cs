/*
 * Chooses the next event from a deck by handing each call to a default selection strategy.
 * Serialize and Deserialize write and read nothing for it.
 */
using System.Xml;
using Common;
using Common.Xml;
using Game;

namespace Game
{
    public class GameEventSelectionStrategy : GameEvent.IEventSelectionStrategy, IAcademiaSerializable
    {
        public void Reset()
        {
            this.defaultSelection.Reset();
        }

        /// <summary>
        /// Returns whatever the default strategy picks, including an empty Maybe when it picks
        /// nothing.
        /// </summary>
        public Maybe<int> SelectNextEvent(GameEvent.EventDeck deck)
        {
            return this.defaultSelection.SelectNextEvent(deck);
        }

        /// <summary>
        /// Writes nothing, so none of the inner strategy's state goes through this class's XML.
        /// </summary>
        public void Serialize(XmlWriter writer)
        {
        }

        public void Deserialize(SimpleXmlNode node)
        {
        }

        private readonly GameEvent.DefaultSelectionStrategy defaultSelection = new GameEvent.DefaultSelectionStrategy();
    }
}
