using Common;
using UnityEngine;
using Common.Signal;
using Game;

namespace Game
{
    [Group("Game.Zone")]
    public class ZonesBuilt : ScenarioGoal
    {
        public NamedString zoneType { get; set; }
        public NamedInt targetCount { get; set; }

        private readonly LocalizedFormattedText todoText =
            new LocalizedFormattedText("Scenario/Goal.Todo.XZonesBuilt", 3);

        private readonly LocalizedFormattedText selectionText =
            new LocalizedFormattedText("Scenario/Goal.Selection.XZonesBuilt", 3);

        public ZonesBuilt() : base("Zone", "PositiveText")
        {
        }

        private int ZoneCount
        {
            get
            {
                // Fetched once and then reused; the same list object is counted on every later
                // read.
                if (zonesOfType == null)
                {
                    zonesOfType = ZoneUtils.GetZonesOfType(zoneType.Value);
                    Assertion.AssertNotNull(zonesOfType);
                }

                var count = 0;
                for (var i = 0; i < zonesOfType.Count; i++)
                {
                    // Zones that are not usable are not counted: of four zones with three usable,
                    // the count is 3, which meets a targetCount of 3.
                    if (zonesOfType[i].IsUsable)
                        count++;
                }

                return count;
            }
        }

        public override bool IsMet
        {
            get { return ZoneCount >= targetCount.Value; }
        }

        /// <summary>
        /// Including the type and the target keeps ids of different ZonesBuilt goals apart; type
        /// "X" with target 2 gives "Scenario.ZonesBuilt.X.2".
        /// </summary>
        public override string TodoId => "Scenario.ZonesBuilt." + zoneType.Value + "." + targetCount.Value;

        public override string TodoText
        {
            get
            {
                todoText.SetParameter(0, ZoneCount.ToString());
                todoText.SetParameter(1, targetCount.Value.ToString());
                // Shows the zone type's localized description rather than the raw type string.
                todoText.SetParameter(2, ZoneTypeEnum.LocalizedDescription);
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, targetCount.Value.ToString());
                selectionText.SetParameter(2, ZoneTypeEnum.LocalizedDescription);
                return selectionText.ToString();
            }
        }

        private SimpleList<Zone> zonesOfType;

        public ZoneType ZoneTypeEnum
        {
            get
            {
                if (zoneTypeEnum == null)
                {
                    zoneTypeEnum = ZoneType.ConvertFromId(zoneType.Value);
                    Assertion.AssertNotNull(zoneTypeEnum);
                }

                return zoneTypeEnum;
            }
        }

        /// <summary>
        /// Null until ZoneTypeEnum first converts zoneType.Value, after which the converted value
        /// is reused.
        /// </summary>
        private ZoneType zoneTypeEnum;
    }
}
