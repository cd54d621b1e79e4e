using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// Event data broker fires an event when data is requested.
    /// </summary>
    public class EventDataBroker : AQueryBroker
    {
        /// <summary>
        /// The domains are fixed at construction; with no arguments the array is empty and no
        /// domains are reported.
        /// </summary>
        private string[] _domains;

        public EventDataBroker( params string[] domains )
        {
            this._domains = domains;
        }

        public event EventHandler<ContextQueryEventArgs> ContextQuery;

        public event EventHandler<SingleValueQueryEventArgs> SingleValueQuery;

        /// <summary>
        /// Gets the data domains.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetDataDomains()
        {
            // Union drops duplicate domain names passed to the constructor.
            return base.GetDataDomains().Union( this._domains );
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="contextTree">The context tree.</param>
        /// <returns></returns>
        public override ContextQueryResultTree RequestData( ContextQuery request, ContextQueryResultTree contextTree )
        {
            if ( this.ContextQuery != null )
            {
                var args = new ContextQueryEventArgs( request, contextTree );
                // Handlers are expected to fill args.Results; with several subscribers, whatever
                // the last handler left there is returned.
                this.ContextQuery( this, args );
                return args.Results;
            }
            else
            {
                // With no subscriber, the incoming context tree is passed back unchanged, which
                // may be null.
                return contextTree;
            }
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="contextTree">The context tree.</param>
        /// <returns></returns>
        public override QueryFieldValue RequestData( SingleValueQuery request, ContextQueryResultTree contextTree )
        {
            if ( this.SingleValueQuery != null )
            {
                var args = new SingleValueQueryEventArgs( request, contextTree );
                this.SingleValueQuery( this, args );
                return args.Results;
            }
            else
            {
                // An empty string, rather than null, is returned when nobody handles the query.
                return new QueryFieldValue( string.Empty );
            }
        }
    }
}
