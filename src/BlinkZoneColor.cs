/*
 * Blinks one zone between two colors while the action is active. OnEnter looks up the zone,
 * resolves both colors and resets the timer. OnUpdate flips the color each time the timer runs out
 * and dispatches it through ZoneManager. OnExit dispatches the original color, so the zone ends on
 * it whichever phase it was in.
 */
using Common;
using UnityCommon;
using UnityEngine;

namespace Game {
    [Group("Game.Zone")]    
    public class BlinkZoneColor : SsmAction {
        static readonly FloatGameVariable BLINK_SPEED = new FloatGameVariable("BlinkSpeed");

        public NamedString zoneType { get; set; }
        public NamedInt zoneId { get; set; }
        public NamedString originalColorHex { get; set; }
        public NamedString highlightColorHex { get; set; }

        Color originalColor;
        Color highlightColor;
        Zone zone;
        bool isHighlight;
        readonly CountdownTimer timer;

        public BlinkZoneColor() {
            // The blink period is read from the BlinkSpeed variable here, once per action
            // instance, not on each entry.
            timer = new CountdownTimer(BLINK_SPEED.Value);
        }

        public override void OnEnter() {
            // Hex values are configured without the leading '#'. The parse result is not checked
            // for the highlight color.
            ColorUtility.TryParseHtmlString("#" + highlightColorHex.Value, out highlightColor);
            zone = ZoneUtils.GetZoneWithId(zoneType.Value, zoneId.Value);
            Assertion.AssertNotNull(zone);
            Assertion.AssertNotNull(zone.StaticData);
            originalColor = ResolveOriginalColor();
            isHighlight = false;
            timer.Reset();
        }

        /// <summary>
        /// An empty originalColorHex falls back to the zone's static data color. A non-empty one
        /// must parse, which is asserted.
        /// </summary>
        private Color ResolveOriginalColor() {
            if (string.IsNullOrEmpty(originalColorHex.Value)) {
                return zone.StaticData.Color;
            } else {
                Assertion.Assert(ColorUtility.TryParseHtmlString("#" + originalColorHex.Value, out var color));
                return color;
            }
        }

        public override void OnUpdate() {
            timer.Update();
            if (timer.HasElapsed()) {
                // isHighlight starts false on entry. With period p, the zone turns to the
                // highlight color at p, back to the original at 2p, and so on.
                isHighlight = !isHighlight;
                Color colorToUse = isHighlight ? highlightColor : originalColor;
                ZoneManager.SET_ZONE_COLOR.Dispatch(new SetZoneColor(zone, colorToUse));
                timer.Reset();
            }
        }

        public override void OnExit() {
            ZoneManager.SET_ZONE_COLOR.Dispatch(new SetZoneColor(zone, originalColor));
        }
    }
}
