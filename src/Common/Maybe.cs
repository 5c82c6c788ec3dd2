namespace Common
{
    /// <summary>
    /// A struct-friendly optional value: HasValue tells whether Value holds anything.
    /// </summary>
    public readonly struct Maybe<T>
    {
        public static readonly Maybe<T> Nothing = default;

        private readonly T value;

        public Maybe(T value)
        {
            this.value = value;
            HasValue = true;
        }

        public bool HasValue { get; }

        public T Value
        {
            get
            {
                Assertion.Assert(HasValue, "Maybe has no value");
                return value;
            }
        }
    }
}
