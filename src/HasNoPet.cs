/*
 * Requirement met only while HAS_PET reports no pet. Its unmet text is a fixed translated message
 * with no parameters.
 */
using Common;

namespace Game
{
  [Group("Game.Pet")]
  public class HasNoPet : GameEvent.Requirement
  {
    public override bool IsMet()
    {
      return !PetsManager.HAS_PET.Execute();
    }
    
    
    public override string UnmetText
    {
      get { return LocalizationCenter.GetTranslation("Events/Requirement.HasNoPet.Unmet"); }
    }
  }
}
