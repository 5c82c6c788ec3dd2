/*
 * Requirement met when the special principal returned by GET_SPECIAL_PRINCIPAL_ITEM has the
 * configured principal name. The unmet message shows that type's translated name.
 */
using Common;

namespace Game
{
  [Group("Game.Principal")]
  public class HasPrincipalType : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText = new LocalizedFormattedText("Events/Requirement.HasPrincipalType.Unmet", 1);


    public NamedString principalType { get; set; }


    public override bool IsMet()
    {
      SpecialPrincipalItem specialPrincipal = GameQueriesSpecialPrincipal.GET_SPECIAL_PRINCIPAL_ITEM.Execute();
      // The configured type must be non-empty, and the assertion flags a misconfigured event
      // before the comparison.
      Assertion.AssertNotEmpty(principalType.Value);
      return principalType.Value.EqualsFast(specialPrincipal.PrincipalName);
    }


    public override string UnmetText
    {
      get
      {
        // The translation key is the configured type prefixed with SpecialPrincipals/.
        string principalName = LocalizationCenter.GetTranslation("SpecialPrincipals/" + principalType.Value);
        unmetText.SetParameter(0, principalName);
        return unmetText.ToString();
      }
    }
  }
}
