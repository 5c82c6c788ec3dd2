namespace Common
{
    public interface IOptionMatcher<in T>
    {
        void OnSome(T value);

        void OnNone();
    }

    public interface IFuncOptionMatcher<in T, out TResult>
    {
        TResult OnSome(T value);

        TResult OnNone();
    }

    /// <summary>
    /// Runs its delegates for an option's value or for its absence.
    /// </summary>
    public class DelegateOptionMatcher<T> : IOptionMatcher<T>
    {
        private readonly System.Action<T> onSome;
        private readonly System.Action onNone;

        public DelegateOptionMatcher(System.Action<T> onSome, System.Action onNone = null)
        {
            this.onSome = onSome;
            this.onNone = onNone;
        }

        public void OnSome(T value)
        {
            onSome(value);
        }

        public void OnNone()
        {
            onNone?.Invoke();
        }
    }

    /// <summary>
    /// Answers from its delegates for an option's value or for its absence; without a delegate
    /// for the absence it answers the default.
    /// </summary>
    public class DelegateFuncOptionMatcher<T, TResult> : IFuncOptionMatcher<T, TResult>
    {
        private readonly System.Func<T, TResult> onSome;
        private readonly System.Func<TResult> onNone;

        public DelegateFuncOptionMatcher(System.Func<T, TResult> onSome, System.Func<TResult> onNone = null)
        {
            this.onSome = onSome;
            this.onNone = onNone;
        }

        public TResult OnSome(T value)
        {
            return onSome(value);
        }

        public TResult OnNone()
        {
            return onNone != null ? onNone() : default;
        }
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

        /// <summary>
        /// An option equals another that holds an equal value (or that is NONE too), and equals a
        /// value that it holds.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Option<T> other)
            {
                return IsSome == other.IsSome && (!IsSome || System.Collections.Generic.EqualityComparer<T>.Default.Equals(value, other.value));
            }
            return IsSome && obj is T held && System.Collections.Generic.EqualityComparer<T>.Default.Equals(value, held);
        }

        public override int GetHashCode()
        {
            return IsSome ? System.Collections.Generic.EqualityComparer<T>.Default.GetHashCode(value) : 0;
        }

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

        /// <summary>
        /// Like Match with a function matcher, with the matcher's type named so that a struct
        /// matcher is not boxed.
        /// </summary>
        public TResult MatchExplicit<TMatcher, TResult>(TMatcher matcher) where TMatcher : IFuncOptionMatcher<T, TResult>
        {
            return IsSome ? matcher.OnSome(value) : matcher.OnNone();
        }

        /// <summary>
        /// As above, for a call that leaves the answer's type to the matcher.
        /// </summary>
        public TResult MatchExplicit<TResult>(IFuncOptionMatcher<T, TResult> matcher)
        {
            return IsSome ? matcher.OnSome(value) : matcher.OnNone();
        }
    }

    /// <summary>
    /// The answer of a function matcher for an option. It is an extension so that a call that
    /// names a struct matcher's type, Match&lt;TMatcher&gt;(default), finds the option's own Match
    /// alone.
    /// </summary>
    public static class OptionExtensions
    {
        public static TResult Match<T, TResult>(this Option<T> option, IFuncOptionMatcher<T, TResult> matcher)
        {
            return option.MatchExplicit<IFuncOptionMatcher<T, TResult>, TResult>(matcher);
        }
    }
}
