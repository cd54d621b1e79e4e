using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// Asks a broker for the values of a set of fields for every entry found in a context
    /// (domain); the broker answers with a <see cref="ContextQueryResultTree"/>.
    /// </summary>
    [Serializable]
    public class ContextQuery
    {
        public ContextQuery(ContextInfo context, IEnumerable<SingleValueQuery> queries)
        {
            this.Context = context;
            // Materialized once, without repeats, so the key and the broker see the same list.
            this.Queries = queries.Distinct().ToList();
        }

        /// <summary>
        /// Wraps a query raised inside an enclosing context: the child's domain chain is hung
        /// under parent, so "Order" over "Line" gives the context "Order::Line".
        /// </summary>
        public ContextQuery(ContextInfo parent, ContextQuery child)
            : this(Nest(parent, child.Context), child.Queries)
        {
        }

        public ContextInfo Context { get; private set; }

        public IList<SingleValueQuery> Queries { get; private set; }

        /// <summary>
        /// The context chain and the field keys, e.g. "Order::Line{Line::Qty,Line::Code}".
        /// </summary>
        public string GetKey()
        {
            return this.Context.GetKey() + "{" + string.Join(",", this.Queries.Select(q => q.GetKey()).ToArray()) + "}";
        }

        private static ContextInfo Nest(ContextInfo parent, ContextInfo child)
        {
            return new ContextInfo(child.Parent == null ? parent : Nest(parent, child.Parent), child);
        }
    }
}
