namespace Game
{
    /// <summary>
    /// What asks for the game over warnings to be checked again.
    /// </summary>
    public readonly struct GameOverParameter
    {
        public readonly GameOverTrigger trigger;

        public GameOverParameter(GameOverTrigger trigger)
        {
            this.trigger = trigger;
        }
    }
}
