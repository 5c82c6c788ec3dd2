/*
 * Event requirement that passes while the broken-object count supplied by BrokenObjectsComparison
 * is at most the configured threshold.
 */
using Common;

namespace Game
{
  [Group("Game.Durability")]
  public class HasBrokenObjectsLesserThanOrEqual : BrokenObjectsComparison
  {
    private readonly LocalizedFormattedText unmetText = new LocalizedFormattedText("Events/Requirement.HasBrokenObjectsLesserThanOrEqualTo.Unmet", 1);

    protected override bool IsMet(int brokenCount, int compareValue)
    {
      return brokenCount <= compareValue;
    }

    public override string UnmetText
    {
      get
      {
        // The unmet message reuses one formatter, overwriting slot 0 with the inherited
        // ValueToCompare on each read.
        unmetText.SetParameter(0, ValueToCompare.ToString());
        return unmetText.ToString();
      }
    }
  }
}
