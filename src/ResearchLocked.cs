/*
 * Requirement met while the configured research category is still locked. Each IsMet call builds a
 * fresh IsResearchLocked from that category and passes it to IS_RESEARCH_LOCKED.
 */
using Common;

namespace Game
{
  [Group("Game.Research")]
  public class ResearchLocked : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText = new LocalizedFormattedText("Events/Requirement.ResearchLocked.Unmet", 1);


    public NamedString researchCategory { get; set; }


    public override bool IsMet()
    {
      IsResearchLocked isResearchLocked = new IsResearchLocked(researchCategory.Value);
      return GameQueries.IS_RESEARCH_LOCKED.Execute(isResearchLocked);
    }
    
    
    public override string UnmetText
    {
      get
      {
        // The message names the research item by its localized name, fetched by category through
        // GET_RESEARCH.
        Research researchItem = ResearchHandler.GET_RESEARCH.Execute(researchCategory.Value);
        unmetText.SetParameter(0, researchItem.LocalizedName);
        return unmetText.ToString();
      }
    }
  }
}
