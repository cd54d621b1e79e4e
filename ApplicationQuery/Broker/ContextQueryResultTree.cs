using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// The answer to a <see cref="ContextQuery"/>: a tree under one base node, whose children are
    /// the entries found, each with its field values and its own child entries. Context
    /// expressions also pass it down to scope nested queries to the entry being tested.
    /// </summary>
    [Serializable]
    public class ContextQueryResultTree
    {
        private readonly ContextQueryResultTreeNode _baseNode;

        /// <summary>
        /// An empty tree: a base node without domain, values or children.
        /// </summary>
        public ContextQueryResultTree()
            : this(new ContextQueryResultTreeNode(null))
        {
        }

        /// <summary>
        /// A tree rooted at the given node, so lookups see that node and what lies under it.
        /// </summary>
        public ContextQueryResultTree(ContextQueryResultTreeNode baseNode)
        {
            this._baseNode = baseNode;
        }

        public void GraftTreeNodeToBaseNode(ContextQueryResultTreeNode node)
        {
            this._baseNode.AddChild(node);
        }

        public ContextQueryResultTreeNodeClusters GetTreeNodeClustersAtDomain(string domain)
        {
            var clusters = new ContextQueryResultTreeNodeClusters();
            clusters.AddRange(this.GetNodes().SelectMany(n => n.Clusters).Where(c => c.Domain == domain));
            return clusters;
        }

        /// <summary>
        /// The field values of every node of the domain, the base node included.
        /// </summary>
        public IEnumerable<QueryResults> GetQueryResultsListsAtDomain(string domain)
        {
            return this.GetNodes().Where(n => n.Domain == domain).SelectMany(n => n.Results);
        }

        private IEnumerable<ContextQueryResultTreeNode> GetNodes()
        {
            var pending = new Stack<ContextQueryResultTreeNode>();
            pending.Push(this._baseNode);
            while (pending.Count > 0)
            {
                var node = pending.Pop();
                yield return node;
                foreach (var entry in node.Clusters.SelectMany(c => c).Reverse())
                {
                    pending.Push(entry.Node);
                }
            }
        }
    }
}
