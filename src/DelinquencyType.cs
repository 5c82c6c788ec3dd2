using Common;

namespace Game
{
    /// <summary>
    /// The kinds of delinquent students.
    /// </summary>
    public class DelinquencyType
    {
        public static readonly DelinquencyType NONE = new DelinquencyType(0, "None");
        public static readonly DelinquencyType ROWDY = new DelinquencyType(1, "Rowdy");
        public static readonly DelinquencyType BULLY = new DelinquencyType(2, "Bully");
        public static readonly DelinquencyType TRUANT = new DelinquencyType(3, "Truant");
        public static readonly DelinquencyType SMOKER = new DelinquencyType(4, "Smoker");

        public static readonly DelinquencyType[] ALL = { ROWDY, BULLY, TRUANT, SMOKER };

        private DelinquencyType(int id, string text)
        {
            Id = id;
            Text = text;
        }

        public int Id { get; }

        public string Text { get; }

        /// <summary>
        /// The term of its trait's name ("Delinquency/Rowdy").
        /// </summary>
        public string DescriptionId => "Delinquency/" + Text;

        /// <summary>
        /// The type with the id, NONE included.
        /// </summary>
        public static DelinquencyType Convert(int id)
        {
            if (id == NONE.Id)
            {
                return NONE;
            }
            foreach (DelinquencyType type in ALL)
            {
                if (type.Id == id)
                {
                    return type;
                }
            }
            Assertion.Assert(false, "Unknown delinquency type " + id);
            return NONE;
        }

        /// <summary>
        /// The type named by the text, as typed in the console (Rowdy, Bully, Truant, Smoker).
        /// </summary>
        public static DelinquencyType ConvertFromText(string text)
        {
            foreach (DelinquencyType type in ALL)
            {
                if (type.Text.Equals(text, System.StringComparison.OrdinalIgnoreCase))
                {
                    return type;
                }
            }
            Assertion.Assert(false, "Unknown delinquency type " + text);
            return NONE;
        }
    }
}
