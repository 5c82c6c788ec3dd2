using System;
using UnityEngine;

namespace Game {
    /// <summary>
    /// A tint color that applies from a certain hour of the day.
    /// </summary>
    [Serializable]
    public class TimeColor {
        /// <summary>
        /// Hour of day from which this tint starts; entries are sorted by this value at load time.
        /// </summary>
        [SerializeField]
        private int hour;

        [SerializeField]
        private Color color;

        public int Hour => hour;

        /// <summary>
        /// Colour the tint blends away from, reached when the clock hits Hour.
        /// </summary>
        public Color Color => color;
    }
}
