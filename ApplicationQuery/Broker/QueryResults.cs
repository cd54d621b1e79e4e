using System;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// The value a broker found for one field of one entry in a context query result.
    /// </summary>
    [Serializable]
    public class QueryResults
    {
        public QueryResults(SingleValueQuery query, QueryFieldValue results)
        {
            this.Query = query;
            this.Results = results;
        }

        public SingleValueQuery Query { get; private set; }

        public QueryFieldValue Results { get; private set; }
    }
}
