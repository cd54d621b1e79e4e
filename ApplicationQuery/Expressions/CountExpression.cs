/*
 * Counts how many nodes in a domain satisfy a child expression and tests that count against the
 * inclusive range AtLeast to AtMost. Evaluate asks the broker for the child's query fields in the
 * domain, then evaluates the child once per returned node. It does so through a
 * FunctionalDataBroker that reads values out of that node's results. Called without a context
 * tree, it is top level and judges the first result cluster by its matching node count; when
 * nested, it counts parent context nodes whose clusters all fully matched.
 */
namespace ApplicationQuery.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Broker;
    using System.Xml.Linq;
    using System.Security.Permissions;

    [Serializable]
    internal class CountExpression : ContextExpression
    {
        public CountExpression(string serial)
            : this(XElement.Parse(serial))
        {
        }

        public CountExpression(XElement serial)
        {
            int version = int.Parse(serial.Attribute("version").Value);

            if (version >= 1)
            {
                this.Domain = serial.Attribute("domain").Value;
                // The first descendant element is taken as the child expression; missing bounds
                // default to the widest int range, so any count passes.
                this.ChildExpression = AQueryExpression.LoadSerialization(serial.Descendants().First());
                this.AtLeast = serial.Attribute("atleast") != null ? int.Parse(serial.Attribute("atleast").Value) : int.MinValue;
                this.AtMost = serial.Attribute("atmost") != null ? int.Parse(serial.Attribute("atmost").Value) : int.MaxValue;
            }
        }

        public CountExpression(string domain, AQueryExpression childExpression)
        {
            this.Domain = domain;
            this.ChildExpression = childExpression;
            this.AtLeast = int.MinValue;
            this.AtMost = int.MaxValue;
        }

        public CountExpression(string domain, AQueryExpression childExpression, int atLeast, int atMost)
        {
            this.Domain = domain;
            this.ChildExpression = childExpression;
            this.AtLeast = atLeast;
            this.AtMost = atMost;
        }

        public int AtLeast { get; protected set; }

        public int AtMost { get; protected set; }

        public override bool Evaluate(IQueryBroker requester, ContextQueryResultTree contextTree)
        {
            var context = new ContextInfo(this.Domain);

            bool isTopLevel = false;

            if (contextTree == null)
            {
                // This tree will be populated by parent contexts. This is
                // the primary difference between this class and any
                // basic QueryResults with children; we will combine the
                // two queries into one set of results.
                contextTree = new ContextQueryResultTree();
                isTopLevel = true;
            }

            var nodes = contextTree.GetTreeNodeClustersAtDomain(this.Domain).SelectMany(x => x.Select(y => y.Node)).ToList();
            // With no parent nodes at this domain, a single null entry makes the loop run once
            // with no sub-tree.
            if (nodes.Count == 0)
            {
                nodes.Add(null);
            }

            // We must evaluate this expression here, because
            // if we do it below - with the child context's results
            // - then the count will be wrong.
            var atLeastHits = 0;
            foreach (var contextNode in nodes)
            {
                ContextQueryResultTree subContextTree = null;

                if (contextNode != null)
                {
                    subContextTree = new ContextQueryResultTree();
                    // Limits the request to the results under this one parent node.
                    subContextTree.GraftTreeNodeToBaseNode(contextNode);
                }

                IEnumerable<SingleValueQuery> toEval = this.ChildExpression.GetAllQueryFields(QueryFieldSearchType.Default);
                var subResults = requester.RequestData(new ContextQuery(context, toEval), subContextTree);

                // A null reply from the broker fails the whole expression at once.
                if (subResults == null)
                {
                    return false;
                }

                var minHits = 0;
                var clusters = subResults.GetTreeNodeClustersAtDomain(context.Domain);

                foreach (var tr in clusters)
                {
                    var innerHits = 0;

                    foreach (var trn in tr)
                    {
                        Func<SingleValueQuery, ContextQueryResultTree, QueryFieldValue> lFieldFindLocal = (sq, ct) =>
                        {
                            // Looks up the results list in the node's tree whose query is this
                            // field, or returns NoResult when none is there.
                            var qres = ct.GetQueryResultsListsAtDomain(sq.Domain).Where(x => x.Query == sq).FirstOrDefault();
                            if (qres != null)
                            {
                                return qres.Results;
                            }
                            else
                            {
                                return QueryFieldValue.NoResult;
                            }
                        };

                        var fdb = new FunctionalDataBroker(lFieldFindLocal, (cq, ct) => requester.RequestData(new ContextQuery(context, cq), ct), new string[] { "None" });
                        // Each node is evaluated on its own, wrapped in its own tree.
                        if (this.ChildExpression.Evaluate(fdb, new ContextQueryResultTree(trn.Node)))
                        {
                            innerHits++;
                        }
                    }

                    // Shortcut our way out since this is the top.
                    if (!isTopLevel && tr.Count == innerHits)
                    {
                        // Nested case: a cluster scores only if every node in it matched.
                        minHits++;
                    }
                    else if (isTopLevel)
                    {
                        // Top level: e.g. AtLeast 2 and AtMost 4 with 3 of 5 nodes matching gives
                        // true; later clusters are never looked at.
                        return innerHits >= this.AtLeast && innerHits <= this.AtMost;
                    }
                }

                // The parent node counts only if all its clusters scored; with no clusters, 0
                // equals 0 and it still counts.
                if (clusters.Count == minHits)
                {
                    atLeastHits++;
                }
            }

            // Reached only when nested, or at top level when no cluster came back.
            return atLeastHits >= this.AtLeast && atLeastHits <= this.AtMost;
        }

        public override string GetDescription()
        {
            // E.g. domain D, child X and bounds 1 and 3 give "Count_D(X)_AtLeast1_AtMost3".
            return string.Concat("Count_", this.Domain, "(", this.ChildExpression.GetDescription(), ")_AtLeast", this.AtLeast, "_AtMost", this.AtMost);
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", 1);
            info.AddValue("domain", this.Domain);
            info.AddValue("child", this.ChildExpression);
            info.AddValue("atleast", this.AtLeast);
            info.AddValue("atmost", this.AtMost);
        }

        public override string ToString()
        {
            return "count";
        }

        public override XElement GetSerializationInternal()
        {
            // Both bounds are always written, including the int.MinValue and int.MaxValue
            // defaults, so reading back restores them exactly.
            XElement eleAll = new XElement("count",
                new XAttribute("version", 1),
                new XAttribute("domain", this.Domain),
                this.ChildExpression.GetSerializationInternal(),
                new XAttribute("atleast", this.AtLeast),
                new XAttribute("atmost", this.AtMost));

            return eleAll;
        }

        protected CountExpression()
        {
        }

        protected CountExpression(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // These keys must match those written by GetObjectData.
            if (info.GetInt32("version") >= 1)
            {
                this.Domain = info.GetString("domain");
                this.ChildExpression = info.GetValue("child", typeof(AQueryExpression)) as AQueryExpression;
                this.AtLeast = info.GetInt32("atleast");
                this.AtMost = info.GetInt32("atmost");
            }
        }
    }
}
