using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ApplicationQuery.Broker;
using System.Linq.Expressions;
using System.Security.Permissions;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace ApplicationQuery.Expressions
{
    /// <summary>
    /// Serializable expression that holds only when its child expression is true for every entry
    /// found at Domain, under every base node already present at that domain. GetObjectData and the
    /// protected (info, context) constructor must stay in step so that standard serialization can
    /// round-trip it.
    /// </summary>
    [Serializable]
    internal class AllExpression : ContextExpression
    {
        /// <summary>
        /// Preferred constructor - universal to all descendants
        /// </summary>
        /// <param name="serial"></param>
        public AllExpression(string serial)
            : this(XElement.Parse(serial))
        {

        }

        /// <summary>
        /// Preferred constructor - universal to all descendants
        /// </summary>
        /// <param name="serial"></param>
        public AllExpression(XElement serial)
            : base(serial)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domain">specifies the domain</param>
        /// <param name="childExpression"></param>
        public AllExpression(string domain, AQueryExpression childExpression)
            : base(domain, childExpression)
        {
        }

        /// <summary>
        /// The all expression
        /// Requires the query return true only when every sub element evaluates to true
        /// Intentionally launches _new_ queries to the broker
        /// </summary>
        /// <param name="requester"></param>
        /// <returns>The all of the query expression evaluation</returns>
        public override bool Evaluate(
            IQueryBroker requester, ContextQueryResultTree contextTree)
        {
            // Built once and reused for the outer query and for every nested query the child
            // issues through the broker below, so all of them are scoped to the same Domain.
            ContextInfo localContext = new ContextInfo(Domain);

            // Populate an empty tree
            if (contextTree == null)
            {
                // A null tree is treated as an empty one, which yields no base nodes at Domain.
                contextTree = new ContextQueryResultTree();
            }

            // grab all lists at domain
            List<ContextQueryResultTreeNode> baseNodes = contextTree.GetTreeNodeClustersAtDomain(Domain).
                SelectMany(x => x.Select(y => y.Node)).ToList();

            // if no lists exist create one that is null
            if (baseNodes.Count == 0)
            {
                // A single null stands in for "no base node" so the loop still runs once and
                // queries without a tree. Without it both counts would be zero and the method
                // would return true without ever asking the broker.
                baseNodes.Add(null);
            }

            int baseNodesCompleted = 0;

            // Every base node is queried and counted. Only a null broker result ends the loop
            // early.
            foreach (ContextQueryResultTreeNode baseNode in baseNodes)
            {
                // create a tree of that baseNode
                ContextQueryResultTree newTree = null;
                // Grafting the base node into a fresh tree scopes the query to that node; with a
                // null base node the request carries no tree.
                if (baseNode != null)
                {
                    newTree = new ContextQueryResultTree();
                    newTree.GraftTreeNodeToBaseNode(baseNode);
                }
                // launch the context query
                IEnumerable<SingleValueQuery> allQueries = ChildExpression.GetAllQueryFields(QueryFieldSearchType.Default);
                // A null result makes the whole expression false, even if earlier base nodes
                // passed.
                ContextQueryResultTree validContextTree =
                    requester.RequestData(new ContextQuery(localContext, allQueries), newTree);

                // check each returned tree
                if (validContextTree == null)
                {
                    // query failed
                    return false;
                }

                // local to this iteration of the context query
                int conditionIterationNodesCompleted = 0;
                ContextQueryResultTreeNodeClusters lists = validContextTree.GetTreeNodeClustersAtDomain(localContext.Domain);
                foreach (ContextQueryResultTreeNodeCluster list in lists)
                {
                    // Counts the entries of this cluster for which the child is true. An empty
                    // cluster matches its zero count and passes.
                    int treeIterationNodesCompleted = 0;
                    foreach (ContextQueryResultTreeNodeEntry entry in list)
                    {
                        // this func is used to keep track of the context query across the iteration
                        Func<SingleValueQuery, ContextQueryResultTree, QueryFieldValue> funcGetQueryResult =
                            (sq, ct) =>
                            {
                                // Looks up results already fetched for this exact query at its
                                // domain. When there are none, NoResult is returned instead of
                                // null.
                                QueryResults qr =
                                    ct.GetQueryResultsListsAtDomain(sq.Domain).Where(x => x.Query == sq).FirstOrDefault();
                                if (qr != null)
                                {
                                    return qr.Results;
                                }
                                else
                                {
                                    return QueryFieldValue.NoResult;
                                }
                            };
                        // create an evaluation pipe for this tree instance
                        FunctionalDataBroker broker = new FunctionalDataBroker(funcGetQueryResult,
                            (cq, ct) =>
                            {
                                // Queries the child raises are forwarded to the original
                                // requester, scoped to the same context.
                                return requester.RequestData(
                                    new ContextQuery(localContext, cq), ct);
                            },
                            new string[] { "None" });

                        // evaluate the expression on this tree instance
                        if (ChildExpression.Evaluate(broker, new ContextQueryResultTree(entry.Node)))
                        {
                            // count the nodes that evaluated to true
                            treeIterationNodesCompleted++;
                        }
                    }
                    // A cluster passes only when every entry passed; for example, 3 entries with 2
                    // true means the cluster fails.
                    if (list.Count == treeIterationNodesCompleted)
                    {
                        // every node in the list evaluated to true
                        conditionIterationNodesCompleted++;
                    }
                }
                // A base node passes only when every cluster passed. With no clusters at all, 0
                // equals 0 and it passes.
                if (lists.Count == conditionIterationNodesCompleted)
                {
                    baseNodesCompleted++;
                }
            }

            // return true only if every base node evaluated to true
            return (baseNodes.Count == baseNodesCompleted);
        }

        #region Serialization support

        /// <summary>
        /// Textual representation of the expression
        /// </summary>
        /// <returns>Exact repr</returns>
        public override string GetDescription()
        {
            // For example, domain "X" with child description "c" gives "All_X(c)".
            return "All_" + Domain + "(" +  ChildExpression.GetDescription() + ")";
        }

        /// <summary>
        /// Expression serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones read in the deserialization constructor.
            info.AddValue("version", 1);
            info.AddValue("domain", Domain);
            info.AddValue("child", ChildExpression);
        }

        public override string ToString()
        {
            return "all";
        }

        public override XElement GetSerializationInternal()
        {
            // The element name "all" sets it apart from "any"; the child is nested as the only
            // sub-element.
            XElement serial = new XElement("all",
                new XAttribute("version", 1),
                new XAttribute("domain", Domain),
                ChildExpression.GetSerializationInternal()
                );
            return serial;
        }

        #endregion Serialization support

        /// <summary>
        /// Creates an empty query association
        /// </summary>
        protected AllExpression()
            : base()
        {
        }
        /// <summary>
        /// Deserializes the association
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected AllExpression(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A version below 1 leaves Domain and ChildExpression as the base constructor set
            // them.
            if (info.GetInt32("version") >= 1)
            {
                Domain = info.GetString("domain");
                // If the stored value is not an AQueryExpression, the "as" cast yields null.
                ChildExpression = info.GetValue("child", typeof(AQueryExpression)) as AQueryExpression;
            }
        }

    }
}
