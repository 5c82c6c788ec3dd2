/*
 * Holds one hour as an int, set once when constructed.
 */
namespace Game
{
    public readonly struct HourChanged
    {
        public readonly int hour;

        public HourChanged(int hour)
        {
            this.hour = hour;
        }
    }
}
