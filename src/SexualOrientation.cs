namespace Game
{
    /// <summary>
    /// Whom a student may have a crush on: the other gender, its own, or either.
    /// </summary>
    public enum SexualOrientation
    {
        STRAIGHT,
        GAY,
        BISEXUAL
    }
}
