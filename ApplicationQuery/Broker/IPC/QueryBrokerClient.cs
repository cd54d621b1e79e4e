/*
 * Forwards broker calls to a BrokerService in another process over a local named pipe whose
 * address is built from the quote id. Each call opens its own ChannelFactory and channel, runs one
 * operation, then closes both, so no connection is kept between calls and a missing host fails
 * only that call. The inherited overloads without a context tree pass null and end up in the
 * overrides here.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace ApplicationQuery.Broker.IPC
{
    /// <summary>
    /// Proxy for a data broker hosted in another process, reached over a named pipe keyed by the quote id.
    /// </summary>
    [ Serializable ]
    public class QueryBrokerClient : AQueryBroker
    {
        /// <summary>
        /// Only identifies the endpoint; since the class is serializable, a copy still targets the
        /// same pipe.
        /// </summary>
        readonly Guid _quoteID;

        public QueryBrokerClient( Guid quoteID )
        {
            this._quoteID = quoteID;
        }

        public override IEnumerable<string> GetDataDomains()
        {
            using ( var cf = new ChannelFactory<IQueryBrokerService>( new NetNamedPipeBinding(),
                                                                      new EndpointAddress( Constants.GetEndpoint( this._quoteID ) ) ) )
            {
                var channel = cf.CreateChannel();

                try
                {
                    return channel.GetDataDomains();
                }
                finally
                {
                    CloseChannel( (ICommunicationObject) channel );
                }
            }
        }

        public override QueryFieldValue RequestData( SingleValueQuery request, ContextQueryResultTree contextTree )
        {
            return
                this.ServiceQuery( delegate( IQueryBrokerService channel ) { return channel.RequestData1( request, contextTree ); } );
        }

        public override QueryFieldValue RequestData( string domain, string key, ContextQueryResultTree contextTree )
        {
            return
                this.ServiceQuery( delegate( IQueryBrokerService channel ) { return channel.RequestData2( domain, key, contextTree ); } );
        }

        public override ContextQueryResultTree RequestData( ContextQuery request, ContextQueryResultTree contextTree )
        {
            return
                this.ServiceQuery( delegate( IQueryBrokerService channel ) { return channel.RequestData3( request, contextTree ); } );
        }

        /// <summary>
        /// Tries a graceful Close and ignores its failure so an exception here cannot replace the
        /// result or error of the call; Abort then releases the channel in every case.
        /// </summary>
        private static void CloseChannel( ICommunicationObject channel )
        {
            try
            {
                channel.Close();
            }
            catch
            {
            }
            finally
            {
                channel.Abort();
            }
        }

        /// <summary>
        /// Shared by the RequestData overrides; the delegate gets the open channel, and its return
        /// value passes back after the channel is closed.
        /// </summary>
        private T ServiceQuery<T>( Func<IQueryBrokerService, T> action )
        {
            using ( var cf = new ChannelFactory<IQueryBrokerService>( new NetNamedPipeBinding(),
                                                                      new EndpointAddress( Constants.GetEndpoint( this._quoteID ) ) ) )
            {
                var channel = cf.CreateChannel();

                try
                {
                    return action( channel );
                }
                finally
                {
                    CloseChannel( (ICommunicationObject) channel );
                }
            }
        }
    }

    /// <summary>
    /// Holds the named pipe endpoint used by the query broker client.
    /// </summary>
    internal static class Constants
    {
        private const string EndpointFormatString = @"net.pipe://localhost/{0}";

        public static string GetEndpoint( Guid quoteID )
        {
            // The Guid is written in its default hyphenated form as the last path segment of the
            // pipe address, so host and client must use the same quote id.
            return string.Format( EndpointFormatString, quoteID );
        }
    }
}
