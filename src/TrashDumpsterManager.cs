namespace Game
{
    /// <summary>
    /// Owns the dumpsters on the lot (the TrashDumpster objects).
    /// </summary>
    public class TrashDumpsterManager : TrashContainerManager<TrashDumpster>
    {
        protected override string ItemId => "TrashDumpster";
    }
}
