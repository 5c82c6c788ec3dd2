namespace Common
{
    /// <summary>
    /// Two values kept together.
    /// </summary>
    public class SerializedPair<TFirst, TSecond>
    {
        public TFirst First;
        public TSecond Second;
    }
}
