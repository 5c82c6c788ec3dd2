namespace Common
{
    /// <summary>
    /// A text with numbered parameters ({0}, {1}, ...) that are set one by one.
    /// </summary>
    public class FormattedText
    {
        private readonly string format;
        private readonly object[] parameters;

        public FormattedText(string format, int parameterCount)
        {
            this.format = format;
            parameters = new object[parameterCount];
        }

        /// <summary>The format that the parameters go into.</summary>
        protected virtual string Format => format;

        public void SetParameter(int index, string value)
        {
            parameters[index] = value;
        }

        public override string ToString()
        {
            return string.Format(Format, parameters);
        }
    }
}
