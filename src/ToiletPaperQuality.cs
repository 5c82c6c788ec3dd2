using Common;

namespace Game
{
    /// <summary>
    /// A quality of a toilet's paper: its id (what the toilet keeps), its string id (what the
    /// achievements read), the terms of its name and tooltip, its daily cost a cubicle and the
    /// chance that a use leaves a stain.
    /// </summary>
    public class ToiletPaperQuality
    {
        public static readonly ToiletPaperQuality BASIC = new ToiletPaperQuality(0, "Basic", 2, 0.3f);
        public static readonly ToiletPaperQuality SOFT = new ToiletPaperQuality(1, "Soft", 4, 0.15f);
        public static readonly ToiletPaperQuality PREMIUM = new ToiletPaperQuality(2, "Premium", 8, 0.05f);

        public static readonly ToiletPaperQuality[] ALL = { BASIC, SOFT, PREMIUM };

        public readonly int id;
        public readonly string stringId;
        public readonly string termId;
        public readonly string tooltipTermId;
        public readonly float poopStainsChance;

        private ToiletPaperQuality(int id, string stringId, int cost, float poopStainsChance)
        {
            this.id = id;
            this.stringId = stringId;
            termId = "ToiletPaper/" + stringId;
            tooltipTermId = termId + ".Tooltip";
            Cost = cost;
            this.poopStainsChance = poopStainsChance;
        }

        public int Cost { get; }

        public static ToiletPaperQuality Convert(int id)
        {
            Assertion.Assert(id >= 0 && id < ALL.Length, "Unknown toilet paper quality " + id);
            return ALL[id];
        }
    }
}
