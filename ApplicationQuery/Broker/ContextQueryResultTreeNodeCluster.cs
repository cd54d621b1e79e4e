using System;
using System.Collections.Generic;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// The sibling entries of one domain under one parent node, e.g. the lines of one order.
    /// </summary>
    [Serializable]
    public class ContextQueryResultTreeNodeCluster : List<ContextQueryResultTreeNodeEntry>
    {
        /// <summary>
        /// Taken from the entries, which all share one domain; null while the cluster is empty.
        /// </summary>
        internal string Domain
        {
            get { return this.Count == 0 ? null : this[0].Node.Domain; }
        }
    }
}
