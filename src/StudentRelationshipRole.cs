namespace Game
{
    /// <summary>
    /// Where a student stands in love: open to a crush (lovestruck), with a crush on another, in a
    /// couple, or heartbroken.
    /// </summary>
    public enum StudentRelationshipRole
    {
        LOVESTRUCK,
        CRUSH,
        COUPLE,
        HEART_BROKEN
    }
}
