/*
 * Requirement that always passes and has null unmet text. IsMet reads none of its three
 * parameters.
 */
using Common;

namespace Game
{
  [Group("Test")]
  public class TestRequirement : GameEvent.Requirement
  {
    public NamedString textParam { get; set; }
    
    
    public NamedInt intParam { get; set; }


    public NamedFloat floatParam { get; set; }


    public override bool IsMet()
    {
      return true;
    }

    
    public override string UnmetText => null;
  }
}
