namespace Common.Signal
{
    /// <summary>
    /// Reads a signal's parameters as options.
    /// </summary>
    public static class SignalParameterExtensions
    {
        /// <summary>
        /// NONE when the parameter is missing or is not a T.
        /// </summary>
        public static Option<T> GetParameterAsOption<T>(this ISignalParameters parameters, string key)
        {
            return parameters.GetParameter(key) is T value ? Option<T>.Some(value) : Option<T>.NONE;
        }
    }
}
