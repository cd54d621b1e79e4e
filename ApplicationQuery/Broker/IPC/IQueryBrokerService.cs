/*
 * Defines the WCF contract that BrokerService implements and QueryBrokerClient calls; the three
 * RequestData forms get numbered names because a WCF contract cannot hold two operations with the
 * same name.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace ApplicationQuery.Broker.IPC
{
    [ ServiceContract() ]
    public interface IQueryBrokerService
    {
        [ OperationContract() ]
        IEnumerable<string> GetDataDomains();

        [ OperationContract() ]
        QueryFieldValue RequestData1( SingleValueQuery request, ContextQueryResultTree contextTree );

        [ OperationContract() ]
        QueryFieldValue RequestData2( string domain, string key, ContextQueryResultTree contextTree );

        [ OperationContract() ]
        ContextQueryResultTree RequestData3( ContextQuery request, ContextQueryResultTree contextTree );
    }
}
