using Common;

namespace Game
{
    /// <summary>
    /// The coffee a lounge serves, by its id (IntId, what the lounge keeps); its id is the term
    /// of its name.
    /// </summary>
    public class CoffeeChoice
    {
        public static readonly CoffeeChoice INSTANT = new CoffeeChoice(0, "Coffee/Instant");
        public static readonly CoffeeChoice BREWED = new CoffeeChoice(1, "Coffee/Brewed");
        public static readonly CoffeeChoice ESPRESSO = new CoffeeChoice(2, "Coffee/Espresso");

        public static readonly CoffeeChoice[] ALL = { INSTANT, BREWED, ESPRESSO };

        private CoffeeChoice(int intId, string id)
        {
            IntId = intId;
            Id = id;
        }

        public int IntId { get; }

        public string Id { get; }

        public static CoffeeChoice Convert(int intId)
        {
            Assertion.Assert(intId >= 0 && intId < ALL.Length, "Unknown coffee choice " + intId);
            return ALL[intId];
        }
    }
}
