namespace Game
{
    /// <summary>
    /// How heavy a thing that a character carries is.
    /// </summary>
    public enum CarryType
    {
        LIGHT
    }
}
