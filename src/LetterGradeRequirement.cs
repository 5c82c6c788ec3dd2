/*
 * Base for requirements that pass when a letter grade query returns the configured grade string.
 * Each subclass constructor chooses the query, and IsMet runs it on every call and compares the
 * result with EqualsFast.
 */
using Common;

namespace Game
{
  [Group("Game.Grade")]
  public abstract class LetterGradeRequirement : GameEvent.Requirement
  {
    protected readonly Query<object, string> gradeQuery;
    private readonly LocalizedFormattedText unmetText;


    public NamedString gradeToCompare { get; set; }


    protected LetterGradeRequirement(Query<object, string> gradeQuery, string unmetTextTermId)
    {
      this.gradeQuery = gradeQuery;
      unmetText = new LocalizedFormattedText(unmetTextTermId, 1);
    }


    public override bool IsMet()
    {
      // The configured grade must be non-empty, and the assertion flags a misconfigured event
      // before the comparison.
      Assertion.AssertNotEmpty(gradeToCompare.Value);
      return gradeToCompare.Value.EqualsFast(gradeQuery.Execute());
    }


    public override string UnmetText
    {
      get
      {
        // The message shows the configured target grade, not the current one.
        unmetText.SetParameter(0, gradeToCompare.Value);
        return unmetText.ToString();
      }
    }
  }
}
