/*
 * Carries one exception as event data; Error is set only by the constructor and can't be changed
 * by outside code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;

namespace ApplicationQuery.Broker.IPC
{
    public class QueryBrokerServiceErrorEventArgs : EventArgs
    {
        public QueryBrokerServiceErrorEventArgs( Exception error )
        {
            this.Error = error;
        }

        public Exception Error { get; private set; }
    }
}
