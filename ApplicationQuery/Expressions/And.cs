namespace ApplicationQuery.Expressions
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Linq;
    using Broker;

    /// <summary>
    /// Logical AND: holds when every member holds. Written as the "and" element.
    /// </summary>
    [Serializable]
    public class And : AConjugation
    {
        public And(XElement serial)
            : base(serial)
        {
        }

        public And(params AQueryExpression[] predicates)
            : base(predicates)
        {
        }

        protected override string Verb
        {
            get { return "AND"; }
        }

        public override bool Evaluate(IQueryBroker requester, ContextQueryResultTree contextTree)
        {
            // Stops at the first member that fails; an And without members holds.
            return this.Predicates.All(p => p.Evaluate(requester, contextTree));
        }

        protected And(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
