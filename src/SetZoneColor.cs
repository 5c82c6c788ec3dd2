using UnityEngine;

namespace Game
{
    /// <summary>
    /// The colour a zone is drawn in.
    /// </summary>
    public readonly struct SetZoneColor
    {
        public readonly Zone zone;
        public readonly Color color;

        public SetZoneColor(Zone zone, Color color)
        {
            this.zone = zone;
            this.color = color;
        }
    }
}
