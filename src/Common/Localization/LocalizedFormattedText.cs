namespace Common
{
    /// <summary>
    /// A translated text with numbered parameters ({0}, {1}, ...).
    /// </summary>
    public class LocalizedFormattedText : FormattedText
    {
        public LocalizedFormattedText(string termId, int parameterCount = 1) : base(termId, parameterCount)
        {
        }

        protected override string Format => Game.LocalizationCenter.GetTranslation(base.Format);
    }
}
