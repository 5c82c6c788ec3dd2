namespace Game
{
    /// <summary>
    /// Tells that people came to the school or left it; GET_SCHOOL_POPULATION answers how many
    /// are in it now.
    /// </summary>
    public readonly struct SchoolPopulationChanged
    {
    }
}
