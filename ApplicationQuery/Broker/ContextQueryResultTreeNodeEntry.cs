using System;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// A place in a cluster, holding one node.
    /// </summary>
    [Serializable]
    public class ContextQueryResultTreeNodeEntry
    {
        public ContextQueryResultTreeNodeEntry(ContextQueryResultTreeNode node)
        {
            this.Node = node;
        }

        public ContextQueryResultTreeNode Node { get; private set; }
    }
}
