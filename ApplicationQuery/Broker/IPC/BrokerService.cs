/*
 * Exposes a local IQueryBroker as a WCF service: each operation hands its arguments straight to
 * the wrapped broker and returns its answer, so any null, fallback or exception behavior comes
 * from that broker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;

namespace ApplicationQuery.Broker.IPC
{
    /// <summary>
    /// One service object serves every call, one call at a time, so the wrapped broker is not
    /// entered concurrently through this service; exception details reach the client inside faults.
    /// </summary>
    [ServiceBehavior( ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true )]
    public class BrokerService : IQueryBrokerService
    {
        private readonly IQueryBroker _localBroker;

        public BrokerService( IQueryBroker localBroker )
        {
            if ( localBroker == null )
            {
                throw new ArgumentNullException( "localBroker" );
            }

            this._localBroker = localBroker;
        }

        public IEnumerable<string> GetDataDomains()
        {
            return this._localBroker.GetDataDomains();
        }

        public QueryFieldValue RequestData1( SingleValueQuery request, ContextQueryResultTree contextTree )
        {
            return this._localBroker.RequestData( request, contextTree );
        }

        public QueryFieldValue RequestData2( string domain, string key, ContextQueryResultTree contextTree )
        {
            return this._localBroker.RequestData( domain, key, contextTree );
        }

        public ContextQueryResultTree RequestData3( ContextQuery request, ContextQueryResultTree contextTree )
        {
            return this._localBroker.RequestData( request, contextTree );
        }
    }
}
