using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// One entry (record) of a domain in a context query result: its field values, and its child
    /// entries grouped into one cluster per child domain.
    /// </summary>
    [Serializable]
    public class ContextQueryResultTreeNode
    {
        private readonly List<QueryResults> _results;
        private readonly ContextQueryResultTreeNodeClusters _clusters = new ContextQueryResultTreeNodeClusters();

        public ContextQueryResultTreeNode(string domain, params QueryResults[] results)
        {
            this.Domain = domain;
            this._results = new List<QueryResults>(results);
        }

        public string Domain { get; private set; }

        public IList<QueryResults> Results
        {
            get { return this._results; }
        }

        internal ContextQueryResultTreeNodeClusters Clusters
        {
            get { return this._clusters; }
        }

        /// <summary>
        /// Adds a child entry to the cluster of its domain, opening that cluster if needed.
        /// </summary>
        public void AddChild(ContextQueryResultTreeNode child)
        {
            var cluster = this._clusters.FirstOrDefault(c => c.Domain == child.Domain);
            if (cluster == null)
            {
                cluster = new ContextQueryResultTreeNodeCluster();
                this._clusters.Add(cluster);
            }
            cluster.Add(new ContextQueryResultTreeNodeEntry(child));
        }
    }
}
