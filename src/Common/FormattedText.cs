namespace Common
{
    /// <summary>
    /// A format with numbered parameters ({0}, {1}, ...) that keeps its parameters between uses,
    /// so a caller sets only those that change before reading the text again.
    /// </summary>
    public class FormattedText
    {
        private readonly string format;
        private readonly object[] parameters;

        public FormattedText(string format, int parameterCount = 1)
        {
            this.format = format;
            parameters = new object[parameterCount];
        }

        /// <summary>The format that the parameters go into.</summary>
        protected virtual string Format => format;

        /// <summary>
        /// The value is read as text when the text is formatted, so a StringBuilder shows what it
        /// holds then.
        /// </summary>
        public void SetParameter(int index, object value)
        {
            parameters[index] = value;
        }

        /// <summary>
        /// Sets the first parameters to the values, in order, and formats.
        /// </summary>
        public string ToString(params string[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                parameters[i] = values[i];
            }
            return string.Format(Format, parameters);
        }

        public override string ToString()
        {
            return string.Format(Format, parameters);
        }
    }
}
