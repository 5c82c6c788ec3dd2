/*
 * Requirement that is the inverse of the locked check, met once IS_RESEARCH_LOCKED returns false
 * for the configured category.
 */
using Common;

namespace Game
{
  [Group("Game.Research")]
  public class ResearchUnlocked : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText = new LocalizedFormattedText("Events/Requirement.ResearchUnlocked.Unmet", 1);


    public NamedString researchCategory { get; set; }


    public override bool IsMet()
    {
      IsResearchLocked isResearchLocked = new IsResearchLocked(researchCategory.Value);
      return !GameQueries.IS_RESEARCH_LOCKED.Execute(isResearchLocked);
    }
    
    
    public override string UnmetText
    {
      get
      {
        // The message names the research item by its localized name, fetched by category through
        // GET_RESEARCH on each read.
        Research researchItem = ResearchHandler.GET_RESEARCH.Execute(researchCategory.Value);
        unmetText.SetParameter(0, researchItem.LocalizedName);
        return unmetText.ToString();
      }
    }
  }
}
