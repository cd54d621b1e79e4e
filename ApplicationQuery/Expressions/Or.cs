namespace ApplicationQuery.Expressions
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Linq;
    using Broker;

    /// <summary>
    /// Logical OR: holds when at least one member holds. Written as the "or" element.
    /// </summary>
    [Serializable]
    public class Or : AConjugation
    {
        public Or(XElement serial)
            : base(serial)
        {
        }

        public Or(params AQueryExpression[] predicates)
            : base(predicates)
        {
        }

        protected override string Verb
        {
            get { return "OR"; }
        }

        public override bool Evaluate(IQueryBroker requester, ContextQueryResultTree contextTree)
        {
            // Stops at the first member that holds; an Or without members fails.
            return this.Predicates.Any(p => p.Evaluate(requester, contextTree));
        }

        protected Or(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
