using Common;

namespace Game
{
    /// <summary>
    /// The coffee that a faculty or staff lounge serves, instant until the player picks another.
    /// </summary>
    public class CoffeeZone : ZoneComponentAdapter
    {
        [Persist]
        public int CoffeeChoiceId { get; set; } = CoffeeChoice.INSTANT.IntId;

        public CoffeeChoice CoffeeChoice => CoffeeChoice.Convert(CoffeeChoiceId);
    }
}
