/*
 * Base for requirements that compare the count of one staff type against valueToCompare through
 * the subclass comparison. The staff type is resolved from the configured id by
 * StaffType.ConvertFromId.
 */
using Common;

namespace Game
{
  [Group("Game.Staff")]
  public abstract class StaffCountComparison : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText;


    public NamedString staffType { get; set; }

    public NamedInt valueToCompare { get; set; }


    protected StaffCountComparison(string unmetTextTermId)
    {
      // The formatter has two slots: the translated staff type name and the threshold.
      unmetText = new LocalizedFormattedText(unmetTextTermId, 2);
    }


    public override bool IsMet()
    {
      StaffType data = StaffType.ConvertFromId(staffType.Value);
      return IsMet(data.Count, valueToCompare.Value);
    }


    protected abstract bool IsMet(int staffCount, int compareValue);
    
    public override string UnmetText
    {
      get
      {
        // The staff type id itself serves as the translation key for the displayed name.
        string staffName = LocalizationCenter.GetTranslation(staffType.Value);
        unmetText.SetParameter(0, staffName);
        unmetText.SetParameter(1, valueToCompare.Value.ToString());
        return unmetText.ToString();
      }
    }
  }
}
