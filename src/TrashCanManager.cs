namespace Game
{
    /// <summary>
    /// Owns the trash cans on the lot (the TrashCan objects).
    /// </summary>
    public class TrashCanManager : TrashContainerManager<TrashCan>
    {
        protected override string ItemId => "TrashCan";
    }
}
