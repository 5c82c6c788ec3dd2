/*
 * Base for requirements that read the student count from GET_STUDENT_COUNT on every IsMet call.
 * That count and valueToCompare go to the subclass comparison.
 */
using Common;

namespace Game
{
  [Group("Game.Student")]
  public abstract class StudentCountComparison : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText;


    public NamedInt valueToCompare { get; set; }


    protected StudentCountComparison(string unmetTextTermId)
    {
      unmetText = new LocalizedFormattedText(unmetTextTermId, 1);
    }


    public override bool IsMet()
    {
      int studentCount = GameQueries.GET_STUDENT_COUNT.Execute();
      return IsMet(studentCount, valueToCompare.Value);
    }


    protected abstract bool IsMet(int studentCount, int compareValue);
    

    public override string UnmetText
    {
      get
      {
        // The message shows the threshold, not the current count, in its single slot.
        unmetText.SetParameter(0, valueToCompare.Value.ToString());
        return unmetText.ToString();
      }
    }
  }
}
