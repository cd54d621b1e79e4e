using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// Functional data broker is triggered in response to query requests, and delegates the actual data fulfillment to the methods it is given that implement the data broker semantics.
    /// </summary>
    public class FunctionalDataBroker : AQueryBroker
    {
        /// <summary>
        /// Both callbacks are required non-null, so RequestData can invoke them without checks.
        /// </summary>
        private readonly Func<ContextQuery, ContextQueryResultTree, ContextQueryResultTree>
            _contextQueryCallback;

        private readonly Func<SingleValueQuery, ContextQueryResultTree, QueryFieldValue> _singleValueQueryCallback;

        private readonly string[] _domains;

        public FunctionalDataBroker(
            Func<SingleValueQuery, ContextQueryResultTree, QueryFieldValue> singleValueQueryCallback,
            Func<ContextQuery, ContextQueryResultTree, ContextQueryResultTree> contextQueryCallback,
            params string[] domains )
        {
            if ( singleValueQueryCallback == null )
            {
                throw new ArgumentNullException( "singleValueQueryCallback" );
            }

            if ( contextQueryCallback == null )
            {
                throw new ArgumentNullException( "contextQueryCallback" );
            }

            // A null domains array is stored as is; GetDataDomains would then throw from Union.
            this._domains = domains;
            this._singleValueQueryCallback = singleValueQueryCallback;
            this._contextQueryCallback = contextQueryCallback;
        }

        public FunctionalDataBroker(
            Func<SingleValueQuery, ContextQueryResultTree, QueryFieldValue> singleValueQueryCallback,
            params string[] domains )
        {
            if ( singleValueQueryCallback == null )
            {
                throw new ArgumentNullException( "singleValueQueryCallback" );
            }

            this._domains = domains;
            this._singleValueQueryCallback = singleValueQueryCallback;
            // Without a context callback, context queries return the incoming tree unchanged.
            this._contextQueryCallback = ( cq, ct ) => ct;
        }

        /// <summary>
        /// Gets the data domains.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetDataDomains()
        {
            // Domains come only from the constructor arguments, with duplicates removed.
            return base.GetDataDomains().Union( this._domains );
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="contextTree">The context tree.</param>
        /// <returns></returns>
        public override QueryFieldValue RequestData( SingleValueQuery request, ContextQueryResultTree contextTree )
        {
            var data = this._singleValueQueryCallback( request, contextTree );

            if ( data == null )
            {
                // helps indicate that the broker exists, but didn't return a value
                data = new QueryFieldValue( string.Empty );
            }

            return data;
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="contextTree">The context tree.</param>
        /// <returns></returns>
        public override ContextQueryResultTree RequestData( ContextQuery request, ContextQueryResultTree contextTree )
        {
            var data = this._contextQueryCallback( request, contextTree );

            if ( data == null )
            {
                // A null result from the callback becomes an empty tree, so callers never get null
                // here.
                data = new ContextQueryResultTree();
            }

            return data;
        }
    }
}
