using System;

namespace Common
{
    /// <summary>
    /// A typed question that one provider answers. Queries without a parameter use object and are
    /// executed with none.
    /// </summary>
    public class Query<TParam, TResult>
    {
        private Func<TParam, TResult> provider;

        public bool HasProvider => provider != null;

        /// <summary>
        /// The latest provider replaces any earlier one.
        /// </summary>
        public void RegisterProvider(Func<TParam, TResult> provider)
        {
            this.provider = provider;
        }

        public TResult Execute(TParam parameter = default)
        {
            Assertion.Assert(provider != null, "The query has no provider");
            return provider(parameter);
        }
    }
}
