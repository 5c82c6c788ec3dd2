using Common;

namespace Game
{
    /// <summary>
    /// The paper a toilet zone stocks, by the id of its quality (ToiletPaperQuality), basic until
    /// the player picks another.
    /// </summary>
    public class ToiletPaper : ZoneComponentAdapter
    {
        [Persist]
        public int ToiletPaperQualityId { get; set; } = ToiletPaperQuality.BASIC.id;
    }
}
