using System;
using System.Collections.Generic;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// The clusters found at one domain across a tree, one per parent node.
    /// </summary>
    [Serializable]
    public class ContextQueryResultTreeNodeClusters : List<ContextQueryResultTreeNodeCluster>
    {
    }
}
