using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The base of the requests that QueryManager answers; the request's type picks its provider.
    /// </summary>
    public abstract class QueryRequest
    {
    }

    /// <summary>
    /// Answers typed requests through the one provider registered for the request's type.
    /// </summary>
    public static class QueryManager
    {
        private static readonly Dictionary<Type, Delegate> PROVIDERS = new Dictionary<Type, Delegate>();

        /// <summary>
        /// The latest provider for a request type replaces any earlier one.
        /// </summary>
        public static void RegisterProvider<TRequest, TResult>(Func<TRequest, TResult> provider) where TRequest : QueryRequest
        {
            PROVIDERS[typeof(TRequest)] = provider;
        }

        public static TResult Query<TRequest, TResult>(TRequest request) where TRequest : QueryRequest
        {
            Assertion.Assert(PROVIDERS.TryGetValue(typeof(TRequest), out Delegate provider), "No provider for " + typeof(TRequest).Name);
            return ((Func<TRequest, TResult>)provider)(request);
        }
    }
}
