/*
 * Requirement met when at least one object with the configured id exists, counted through
 * GET_OBJECT_COUNT. Its unmet message names the object by the localized name in its static data.
 */
using Common;

namespace Game
{
  [Group("Game.Object")]
  public class HasObjectEventRequirement : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText = new LocalizedFormattedText("Events/Requirement.HasObjectEventRequirement.Unmet", 1);


    public NamedString objectId { get; set; }
    
    
    public override bool IsMet()
    {
      return GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(objectId.Value)) > 0;
    }


    public override string UnmetText
    {
      get
      {
        TileItemStaticData data = TileUtils.ResolveStaticData(objectId.Value);
        Assertion.AssertNotNull(data);
        // When no static data resolves for the id, the message is an empty string instead of a
        // formatted one.
        if (data == null)
        {
          return "";
        }
        
        unmetText.SetParameter(0, data.LocalizedName);
        return unmetText.ToString();
      }
    }
  }
}
