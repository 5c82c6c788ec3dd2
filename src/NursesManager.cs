using System.Xml;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// The school's nurses: a hire (HIRE_NURSE, from the hire tool) pays a year's salary and adds
    /// one, a firing (FIRE_NURSE) takes one off; it answers their count (GET_NURSE_COUNT), by
    /// which the clinics' report shows their salaries. The nurses' bodies and work come with the
    /// staff.
    /// </summary>
    public class NursesManager : SignalHandlerAcademiaComponent
    {
        private int count;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.HIRE_NURSE, Hire);
            AddSignalListener(GameSignals.FIRE_NURSE, _ => count = System.Math.Max(0, count - 1));
            GameQueries.GET_NURSE_COUNT.RegisterProvider(_ => count);
        }

        private void Hire(ISignalParameters parameters)
        {
            count++;
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(StaffType.NURSE.ScaledYearlySalary, "Nurse"));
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
