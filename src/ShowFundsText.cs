namespace Game
{
    /// <summary>
    /// A message about the school's funds shown over the HUD, good news or bad.
    /// </summary>
    public readonly struct ShowFundsText
    {
        public readonly string text;
        public readonly bool positive;

        public ShowFundsText(string text, bool positive)
        {
            this.text = text;
            this.positive = positive;
        }
    }
}
