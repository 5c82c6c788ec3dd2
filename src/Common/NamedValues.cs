namespace Common
{
    /// <summary>
    /// An int that authored data sets on a data class's property.
    /// </summary>
    public class NamedInt
    {
        public NamedInt(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    /// <summary>
    /// A float that authored data sets on a data class's property.
    /// </summary>
    public class NamedFloat
    {
        public NamedFloat(float value)
        {
            Value = value;
        }

        public float Value { get; }
    }

    /// <summary>
    /// A bool that authored data sets on a data class's property.
    /// </summary>
    public class NamedBool
    {
        public NamedBool(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
    }

    /// <summary>
    /// A string that authored data sets on a data class's property.
    /// </summary>
    public class NamedString
    {
        public NamedString(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
