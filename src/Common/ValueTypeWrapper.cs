namespace Common
{
    /// <summary>
    /// Holds a value type in an object, for the places (such as signal parameters) that carry
    /// references.
    /// </summary>
    public class ValueTypeWrapper<T> where T : struct
    {
        public ValueTypeWrapper(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
