/*
 * Answers named queries. Start makes a request carrying the query id, the caller adds parameters
 * to it, and Complete hands it to the resolver registered under that id and casts the answer to T.
 * Resolvers live in one static dictionary that every caller shares, and a later registration under
 * the same id replaces the earlier one. Query does both steps for a query that takes no
 * parameters.
 */
using System.Collections.Generic;

namespace Common.Query
{
    public interface IQueryRequest
    {
        void AddParameter(string key, object value);

        object GetParameter(string key);
    }

    public delegate object QueryResultResolver(IQueryRequest request);

    /// <summary>
    /// Queries by name: one resolver per name answers them.
    /// </summary>
    public static class QuerySystem
    {
        private static readonly Dictionary<string, QueryResultResolver> resolvers = new Dictionary<string, QueryResultResolver>();

        private sealed class Request : IQueryRequest
        {
            private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

            public Request(string id)
            {
                Id = id;
            }

            public string Id { get; }

            public void AddParameter(string key, object value)
            {
                parameters[key] = value;
            }

            public object GetParameter(string key)
            {
                // A missing key reads as null, the same as a key added with a null value.
                return parameters.TryGetValue(key, out object value) ? value : null;
            }
        }

        public static void RegisterResolver(string queryId, QueryResultResolver resolver)
        {
            resolvers[queryId] = resolver;
        }

        public static void RemoveResolver(string queryId)
        {
            resolvers.Remove(queryId);
        }

        public static IQueryRequest Start(string queryId)
        {
            return new Request(queryId);
        }

        public static T Complete<T>(IQueryRequest request)
        {
            // Because of this cast, only requests made by Start can be completed; any other
            // IQueryRequest throws here.
            string id = ((Request)request).Id;
            Assertion.Assert(resolvers.ContainsKey(id), "No resolver for query " + id);
            return (T)resolvers[id](request);
        }

        public static T Query<T>(string queryId)
        {
            return Complete<T>(Start(queryId));
        }
    }
}
