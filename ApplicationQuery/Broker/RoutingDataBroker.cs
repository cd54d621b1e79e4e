using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// Routing data broker can used to forward query requests to other data brokers based on the request domain. Only one instance of a domain can be registered per instance of this data broker.
    /// </summary>
    public class RoutingDataBroker : AQueryBroker
    {
        /// <summary>
        /// Keys are domain strings compared with the default ordinal, case-sensitive comparer.
        /// </summary>
        private readonly Dictionary<string, IQueryBroker> _brokers;
        private readonly IQueryBroker _defaultBroker;

        public RoutingDataBroker()
        {
            this._brokers = new Dictionary<string, IQueryBroker>();
        }

        public RoutingDataBroker( IQueryBroker defaultBroker ) :
            this()
        {
            this._defaultBroker = defaultBroker;
        }

        /// <summary>
        /// Gets the data domains.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetDataDomains()
        {
            // The default broker's domains come first, then each registered broker's; Union
            // removes duplicates.
            var domains = this._defaultBroker != null
                              ? this._defaultBroker.GetDataDomains()
                              : Enumerable.Empty<string>();

            foreach ( var v in this._brokers )
            {
                // This is lazy, so the child brokers are queried only when the caller enumerates
                // the result, and each enumeration queries them again.
                domains = domains.Union( v.Value.GetDataDomains() );
            }

            return domains;
        }

        /// <summary>
        /// Registers the specified broker for the specified domain.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="broker">The broker.</param>
        public void Register( string domain, IQueryBroker broker )
        {
            // Dictionary.Add throws if the domain is already registered; call Unregister first to
            // replace a broker.
            this._brokers.Add( domain, broker );
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="contextTree">The context tree.</param>
        /// <returns></returns>
        public override QueryFieldValue RequestData( SingleValueQuery request, ContextQueryResultTree contextTree )
        {
            IQueryBroker broker;

            // A registered domain takes priority over the default broker, and unknown domains fall
            // back to it.
            if ( this._brokers.TryGetValue( request.Domain, out broker ) )
            {
                return broker.RequestData( request, contextTree );
            }

            if ( this._defaultBroker != null )
            {
                return this._defaultBroker.RequestData( request, contextTree );
            }


            // This is reached only when no broker matches the domain and no default broker was
            // given.
            throw new Exception( "A data broker is not available to service this request." );
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="contextTree">The context tree.</param>
        /// <returns></returns>
        public override ContextQueryResultTree RequestData( ContextQuery request, ContextQueryResultTree contextTree )
        {
            IQueryBroker broker;

            // Routing uses the domain of the request's context, not of the individual fields.
            if ( this._brokers.TryGetValue( request.Context.Domain, out broker ) )
            {
                return broker.RequestData( request, contextTree );
            }

            if ( this._defaultBroker != null )
            {
                return this._defaultBroker.RequestData( request, contextTree );
            }

            throw new Exception( "A data broker is not available to service this request." );
        }

        /// <summary>
        /// Unregisters the specified broker for the specified domain.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="broker">The broker.</param>
        /// <returns></returns>
        public bool Unregister( string domain, IQueryBroker broker )
        {
            IQueryBroker tempBroker;

            // The broker is removed only if the exact instance passed in is the one registered, so
            // a stale caller cannot drop a broker that has replaced it.
            return this._brokers.TryGetValue( domain, out tempBroker ) &&
                   ReferenceEquals( broker, tempBroker ) && this._brokers.Remove( domain );
        }

        /// <summary>
        /// Unregisters the broker registered for the specified domain.
        /// </summary>
        /// <param name="domain">The domain.</param>
        public void UnregisterByKey( string domain )
        {
            this._brokers.Remove( domain );
        }
    }
}
