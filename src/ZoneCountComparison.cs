using Common;

namespace Game
{
    /// <summary>
    /// Base for checks on the count of zones of one type.
    /// </summary>
    [Group("Game.Zone")]
    public abstract class ZoneCountComparison : GameEvent.Requirement
    {
        private readonly LocalizedFormattedText unmetText;

        public NamedString zoneType { get; set; }

        public NamedInt valueToCompare { get; set; }

        protected ZoneCountComparison(string unmetTextTermId)
        {
            // Two parameters: the zone name and the threshold.
            unmetText = new LocalizedFormattedText(unmetTextTermId, 2);
        }

        public override bool IsMet()
        {
            return IsMet(ZoneUtils.GetZonesOfType(zoneType.Value).Count, valueToCompare.Value);
        }

        protected abstract bool IsMet(int zoneCount, int compareValue);

        public override string UnmetText
        {
            get
            {
                // The zone type id doubles as its localization term.
                unmetText.SetParameter(0, LocalizationCenter.GetTranslation(zoneType.Value));
                unmetText.SetParameter(1, valueToCompare.Value.ToString());
                return unmetText.ToString();
            }
        }
    }
}
