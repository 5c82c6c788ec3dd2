/*
 * Option matcher that writes its name into a present zone and ignores an empty option.
 */
using Common;

namespace Game
{
    public readonly struct SetZoneNameMatcher : IOptionMatcher<Zone>
    {
        readonly string name;

        public SetZoneNameMatcher(string name)
        {
            this.name = name;
        }

        public void OnSome(Zone zone)
        {
            zone.Name = name;
        }

        public void OnNone()
        {
        }
    }
}
