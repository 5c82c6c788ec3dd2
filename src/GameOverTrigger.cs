namespace Game
{
    /// <summary>
    /// A state of the school that can lead to a game over.
    /// </summary>
    public enum GameOverTrigger
    {
        SICK
    }
}
