using System.Xml;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// The school's staff of a kind that it hires by count (nurses, workers, cooks, janitors,
    /// monitors): a hire (the kind's hire signal, from its hire tool or an event) pays a year's
    /// salary and adds one, a removal at random (the kind's remove signal) takes so many off; it
    /// answers their count through the kind's query, by which the daily cashflow pays their
    /// salaries, and saves it. Their bodies and work are not in the game.
    /// </summary>
    public abstract class StaffCountManager : SignalHandlerAcademiaComponent
    {
        private int count;

        protected abstract StaffType StaffType { get; }

        protected int Count => count;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(StaffType.HireSignal, Hire);
            StaffType.RemoveRandomSignal.AddListener(RemoveRandom);
            StaffType.CountQuery.RegisterProvider(_ => count);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StaffType.RemoveRandomSignal.RemoveListener(RemoveRandom);
        }

        protected virtual void Hire(ISignalParameters parameters)
        {
            count++;
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(StaffType.ScaledYearlySalary, StaffType.Id));
        }

        /// <summary>
        /// Takes that many off (all of them when there are fewer).
        /// </summary>
        private void RemoveRandom(int removeCount)
        {
            for (int i = 0; i < removeCount && count > 0; i++)
            {
                RemoveOne();
            }
        }

        /// <summary>
        /// Takes one off; there is one.
        /// </summary>
        protected virtual void RemoveOne()
        {
            count--;
        }

        /// <summary>
        /// A load begins with none of the kind, as a new school has: its lot and the scenarios'
        /// templates hire none, and a save's count replaces it.
        /// </summary>
        public override void Load()
        {
            count = 0;
        }

        public override void Serialize(XmlWriter writer)
        {
            writer.WriteAttributeString("Count", count.ToString());
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            int.TryParse(node.GetAttribute("Count"), out count);
        }
    }
}
