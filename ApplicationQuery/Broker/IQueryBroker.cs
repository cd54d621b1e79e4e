using System.Collections.Generic;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// An implementation of IQueryBroker is required for all classes that intend to provide data for the system data items.
    /// </summary>
    public interface IQueryBroker
    {
        /// <summary>
        /// Gets the data available in this broker.
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> GetDataDomains();

        /// <summary>
        /// Requests data based on a <see cref="SingleValueQuery"/>.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="contextTree"></param>
        /// <returns></returns>
        QueryFieldValue RequestData( SingleValueQuery request, ContextQueryResultTree contextTree );

        /// <summary>
        /// Requests data based on a domain and a key.
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="key"></param>
        /// <param name="contextTree"></param>
        /// <returns></returns>
        QueryFieldValue RequestData( string domain, string key, ContextQueryResultTree contextTree );

        /// <summary>
        /// Requests data based on a <see cref="ContextQuery"/>.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="contextTree"></param>
        /// <returns></returns>
        ContextQueryResultTree RequestData( ContextQuery request, ContextQueryResultTree contextTree );
    }
}
