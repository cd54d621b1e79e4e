using System;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// Raised by <see cref="EventDataBroker"/> for a context query; a handler sets Results.
    /// </summary>
    public class ContextQueryEventArgs : EventArgs
    {
        public ContextQueryEventArgs(ContextQuery request, ContextQueryResultTree contextTree)
        {
            this.Request = request;
            this.ContextTree = contextTree;
        }

        public ContextQuery Request { get; private set; }

        public ContextQueryResultTree ContextTree { get; private set; }

        public ContextQueryResultTree Results { get; set; }
    }
}
