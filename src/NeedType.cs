using Common;

namespace Game
{
    /// <summary>
    /// A need that every student has, by its text id (the name of its Need, also its translation
    /// term) and its numeric id, its place in ALL.
    /// </summary>
    public class NeedType
    {
        public static readonly NeedType HUNGER = new NeedType(0, "Hunger");
        public static readonly NeedType BLADDER = new NeedType(1, "Bladder");
        public static readonly NeedType ENERGY = new NeedType(2, "Energy");
        public static readonly NeedType FUN = new NeedType(3, "Fun");
        public static readonly NeedType SOCIAL = new NeedType(4, "Social");
        public static readonly NeedType HYGIENE = new NeedType(5, "Hygiene");

        public static readonly NeedType[] ALL = { HUNGER, BLADDER, ENERGY, FUN, SOCIAL, HYGIENE };

        public readonly int numericId;

        public readonly string textId;

        private NeedType(int numericId, string textId)
        {
            this.numericId = numericId;
            this.textId = textId;
        }

        /// <summary>
        /// The need with the text id ("Fun"); an unknown id asserts.
        /// </summary>
        public static NeedType Convert(string textId)
        {
            foreach (NeedType type in ALL)
            {
                if (type.textId == textId)
                {
                    return type;
                }
            }
            Assertion.Assert(false, "Unknown need: " + textId);
            return null;
        }

        public static NeedType Convert(int numericId)
        {
            Assertion.Assert(numericId >= 0 && numericId < ALL.Length, "Unknown need: " + numericId);
            return ALL[numericId];
        }
    }
}
