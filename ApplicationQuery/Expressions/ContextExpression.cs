/*
 * Wraps a child expression so that it is tested against individual result nodes of one named
 * domain. Evaluate sends the child's query fields to the broker under that domain, once per
 * matching node of the incoming tree. It then evaluates the child against each returned node
 * through a broker that reads that node's values and forwards further requests with the same
 * domain. The expression holds when the child holds for any single node. It round-trips through a
 * "context" XML element and through binary serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ApplicationQuery.Broker;
using ApplicationQuery.Broker;
using System.Xml.Linq;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace ApplicationQuery.Expressions
{
    /// <summary>
    /// Query expression that enforces all passed in query expressions evaluate true for the result from the same node in a result tree.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{GetDescription()}")]
    public class ContextExpression : AQueryExpression
    {
        /// <summary>
        /// Constructor taking in a serialized representation of a context expression.
        /// </summary>
        /// <param name="serial">The serialized representation of a context expression.</param>
        public ContextExpression(string serial) : this(XElement.Parse(serial)) { }

        /// <summary>
        /// Constructor taking in a serialized representation of a context expression.
        /// </summary>
        /// <param name="serial">The serialized representation of a context expression.</param>
        public ContextExpression(XElement serial)
        {
            // Only version 1 or higher is read; otherwise Domain and ChildExpression stay null. A
            // missing version or domain attribute throws, since Attribute returns null, and First
            // throws when there is no child element.
            if (int.Parse(serial.Attribute("version").Value) >= 1)
            {
                Domain = serial.Attribute("domain").Value;
                ChildExpression = LoadSerialization(serial.Descendants().First());
            }
        }

        /// <summary>
        /// Constructor taking in an expression and a description of the context.
        /// </summary>
        /// <param name="domain">The domain in which the context should be applied.</param>
        /// <param name="childExpression">The sub-expression of this expression.</param>
        public ContextExpression(string domain, AQueryExpression childExpression)
        {
            this.Domain = domain;
            this.ChildExpression = childExpression;
        }

        /// <summary>
        /// Gets or sets the context expression.
        /// </summary>
        public AQueryExpression ChildExpression { get; set; }

        /// <summary>
        /// Gets the context domain description.
        /// </summary>
        public string Domain { get; protected set; }

        public override bool Evaluate(ApplicationQuery.Broker.IQueryBroker requester, ApplicationQuery.Broker.ContextQueryResultTree contextTree)
        {
            var contextInfo = new ApplicationQuery.Broker.ContextInfo(this.Domain);
            // A null tree is treated as empty, so the lookup below finds no nodes.
            if (contextTree == null) contextTree = new ContextQueryResultTree();
            var contextTreeNodes = contextTree.GetTreeNodeClustersAtDomain(this.Domain).SelectMany(x => x.Select(y => y.Node)).ToList();
            // With no nodes at the domain, a single null entry makes the loop run once, sending
            // the request with a null tree and no parent scope.
            if (contextTreeNodes.Count == 0) contextTreeNodes.Add((ContextQueryResultTreeNode)null);
            foreach (var parentNode in contextTreeNodes)
            {
                ContextQueryResultTree resultTree = null;
                if (parentNode != null)
                {
                    resultTree = new ContextQueryResultTree();
                    // Each request is scoped to one existing domain node by grafting it into a
                    // fresh tree.
                    resultTree.GraftTreeNodeToBaseNode(parentNode);
                }
                var contextQuery = this.ChildExpression.GetAllQueryFields(QueryFieldSearchType.Default);
                var result = requester.RequestData(new ApplicationQuery.Broker.ContextQuery(contextInfo, contextQuery), resultTree);
                // A null result ends evaluation with false at once, even when further parent nodes
                // remain unvisited.
                if (result == null) return false;
                foreach (var cluster in result.GetTreeNodeClustersAtDomain(contextInfo.Domain))
                    foreach (var node in cluster)
                    {
                        // Finds the field's values in the given tree at the field's own domain,
                        // matching the query by ==; no matching list yields NoResult.
                        Func<ApplicationQuery.Broker.SingleValueQuery, ApplicationQuery.Broker.ContextQueryResultTree, ApplicationQuery.Broker.QueryFieldValue> funcFieldValue = (sq, ct) =>
                        {
                            var l = ct.GetQueryResultsListsAtDomain(sq.Domain).Where(x => x.Query == sq).FirstOrDefault();
                            return l == null ? ApplicationQuery.Broker.QueryFieldValue.NoResult : l.Results;
                        };
                        // Nested requests from the child are rewrapped with this expression's
                        // context info before reaching the outer broker, keeping them bound to the
                        // same domain.
                        Func<ApplicationQuery.Broker.ContextQuery, ApplicationQuery.Broker.ContextQueryResultTree, ApplicationQuery.Broker.ContextQueryResultTree> funcResultTree = (cq, ct) => { return requester.RequestData(new ApplicationQuery.Broker.ContextQuery(contextInfo, cq), ct); };
                        var b = new ApplicationQuery.Broker.FunctionalDataBroker(funcFieldValue, funcResultTree, new string[] { "None" });
                        // Each node is evaluated as the root of its own tree, and the first node
                        // where the child holds makes the whole expression true. For example, with
                        // two nodes where the child is false then true, the loop returns true at
                        // the second.
                        if (this.ChildExpression.Evaluate(b, new ContextQueryResultTree(node.Node))) return true;

                    }
            }
            // Reached when no node in any cluster satisfied the child, including when no clusters
            // came back.
            return false;
        }

        public override IEnumerable<ApplicationQuery.Broker.SingleValueQuery> GetAllQueryFields(QueryFieldSearchType searchType)
        {
            // Child fields are exposed only when both IncludeContext and IncludeChildren are set;
            // otherwise the list is empty, and Evaluate requests them itself.
            return (searchType.HasFlag(QueryFieldSearchType.IncludeContext) && searchType.HasFlag(QueryFieldSearchType.IncludeChildren)) ? this.ChildExpression.GetAllQueryFields(searchType) : new ApplicationQuery.Broker.SingleValueQuery[] { };
        }

        public override string GetDescription()
        {
            // For domain "Order" and a child described as "True", this yields "Same_Order(True)".
            return "Same_" + Domain + "(" + this.ChildExpression.GetDescription() + ")";
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", 1);
            info.AddValue("domain", this.Domain);
            info.AddValue("child", this.ChildExpression);
        }

        public override string ToString()
        {
            return "context";
        }

        public override System.Xml.Linq.XElement GetSerializationInternal()
        {
            // Produces <context version="1" domain="..."> holding the child's element, which the
            // XElement constructor reads back as its first descendant.
            return new XElement("context", new XAttribute("version", 1), new XAttribute("domain", this.Domain),
                this.ChildExpression.GetSerializationInternal());
        }

        protected ContextExpression() : base() { }

        protected ContextExpression(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info.GetInt32("version") >= 1)
            {
                Domain = info.GetString("domain");
                // The as cast leaves ChildExpression null if the stored object is not an
                // AQueryExpression.
                ChildExpression = info.GetValue("child", typeof(AQueryExpression)) as AQueryExpression;
            }
        }
    }
}
