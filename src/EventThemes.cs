/*
 * Holds shared text colours for event costs and effects: a plain white and a gold shade used for
 * funds.
 */
using Common;
using UnityEngine;

namespace Game
{
    public static class EventThemes
    {
        public static readonly Color NORMAL_TEXT_COLOR = ColorUtils.WHITE;

        /// <summary>
        /// Full red, most of green and no blue, which gives a gold-yellow.
        /// </summary>
        public static readonly Color FUNDS_TEXT_COLOR = new Color(1.0f, 0.84827590222190110f, 0.0f, 1.0f);
    }
}
