namespace Game.Traits
{
    /// <summary>
    /// The kinds of traits that every student has one of: how it studies and what it is like.
    /// </summary>
    public enum StudentTraitType
    {
        ACADEMIC,
        PERSONALITY
    }
}
