namespace Common
{
    public interface IOptionMatcher<in T>
    {
        void OnSome(T value);

        void OnNone();
    }

    /// <summary>
    /// A value that may be absent.
    /// </summary>
    public readonly struct Option<T>
    {
        public static readonly Option<T> NONE = default;

        private readonly T value;

        private Option(T value)
        {
            this.value = value;
            IsSome = true;
        }

        public static Option<T> Some(T value)
        {
            Assertion.AssertNotNull(value);
            return new Option<T>(value);
        }

        /// <summary>
        /// NONE for a null value, otherwise Some.
        /// </summary>
        public static Option<T> AsOption(T value)
        {
            return value == null ? NONE : new Option<T>(value);
        }

        public bool IsSome { get; }

        public bool IsNone => !IsSome;

        public void Match<TMatcher>(TMatcher matcher) where TMatcher : IOptionMatcher<T>
        {
            if (IsSome)
            {
                matcher.OnSome(value);
            }
            else
            {
                matcher.OnNone();
            }
        }

        /// <summary>
        /// Calls onSome with the value if there is one; nothing happens for NONE.
        /// </summary>
        public void Match(System.Action<T> onSome)
        {
            if (IsSome)
            {
                onSome(value);
            }
        }
    }
}
