using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Owns the school's finances of the running year: adds up the funds that come in (ADD_FUNDS)
    /// and go out (USE_FUNDS), and when the year ends dispatches ANNUAL_FINANCE_COMPUTED with the
    /// funds left, then starts the next year from zero. The running totals are kept with the save.
    /// </summary>
    public class AnnualFinanceManager : SignalHandlerAcademiaComponent
    {
        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(AnnualFinanceManager));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(AnnualFinanceManager));

        protected override void Awake()
        {
            base.Awake();
            GameSignals.ADD_FUNDS.AddListener(AddIncome);
            GameSignals.USE_FUNDS.AddListener(AddExpense);
            AddSignalListener(GameSignals.YEAR_CHANGED, OnYearChanged);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.ADD_FUNDS.RemoveListener(AddIncome);
            GameSignals.USE_FUNDS.RemoveListener(AddExpense);
        }

        [Persist]
        public int Income { get; private set; }

        [Persist]
        public int Expenses { get; private set; }

        private void AddIncome(FundParameters parameters)
        {
            Income += parameters.amount;
        }

        private void AddExpense(FundParameters parameters)
        {
            Expenses += parameters.amount;
        }

        /// <summary>
        /// The clock has already moved to the new year: the totals are those of the year that
        /// ended.
        /// </summary>
        private void OnYearChanged(ISignalParameters parameters)
        {
            int funds = GameQueries.GET_FUNDS.Execute();
            GameSignals.ANNUAL_FINANCE_COMPUTED.Dispatch(new AnnualFinanceParameters(funds, Income, Expenses));
            Income = 0;
            Expenses = 0;
        }

        /// <summary>
        /// A load begins the year's totals from zero: the new school's lot and the scenarios'
        /// templates have none, and a save's replace them.
        /// </summary>
        public override void Load()
        {
            Income = 0;
            Expenses = 0;
        }

        public override void Serialize(XmlWriter writer)
        {
            WRITER.WriteProperties(writer, this);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            LOADER.Load(node, this);
        }
    }
}
