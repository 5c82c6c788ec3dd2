namespace Common
{
    /// <summary>
    /// A value that authored data sets on the property of the same name.
    /// </summary>
    public abstract class NamedVariable
    {
        protected NamedVariable(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class NamedInt : NamedVariable
    {
        public NamedInt(string name, int value) : base(name)
        {
            Value = value;
        }

        /// <summary>
        /// Set by the actions that write their result into the variable.
        /// </summary>
        public int Value { get; set; }
    }

    public class NamedFloat : NamedVariable
    {
        public NamedFloat(string name, float value) : base(name)
        {
            Value = value;
        }

        public float Value { get; }
    }

    public class NamedBool : NamedVariable
    {
        public NamedBool(string name, bool value) : base(name)
        {
            Value = value;
        }

        public bool Value { get; }
    }

    public class NamedString : NamedVariable
    {
        public NamedString(string name, string value) : base(name)
        {
            Value = value;
        }

        /// <summary>
        /// Set by the actions that write their result into the variable.
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// A named world position.
    /// </summary>
    public class NamedVector3 : NamedVariable
    {
        public NamedVector3(string name, UnityEngine.Vector3 value) : base(name)
        {
            Value = value;
        }

        public UnityEngine.Vector3 Value { get; set; }
    }

    /// <summary>
    /// A named tile position.
    /// </summary>
    public class NamedIntVector2 : NamedVariable
    {
        public NamedIntVector2(string name, Math.IntVector2 value) : base(name)
        {
            Value = value;
        }

        /// <summary>
        /// Set by the actions that write their result into the variable.
        /// </summary>
        public Math.IntVector2 Value { get; set; }
    }
}
