using System;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// Raised by <see cref="EventDataBroker"/> for a single value; a handler sets Results, which
    /// stays NoResult when no handler answers.
    /// </summary>
    public class SingleValueQueryEventArgs : EventArgs
    {
        public SingleValueQueryEventArgs(SingleValueQuery request, ContextQueryResultTree contextTree)
        {
            this.Request = request;
            this.ContextTree = contextTree;
            this.Results = QueryFieldValue.NoResult;
        }

        public SingleValueQuery Request { get; private set; }

        public ContextQueryResultTree ContextTree { get; private set; }

        public QueryFieldValue Results { get; set; }
    }
}
