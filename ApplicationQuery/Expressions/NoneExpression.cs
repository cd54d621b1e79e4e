using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Linq;
using ApplicationQuery.Broker;

namespace ApplicationQuery.Expressions
{
    /// <summary>
    /// Holds when no entry found at Domain satisfies the child expression: the negation of the
    /// "any" test of ContextExpression. GetObjectData and the protected (info, context)
    /// constructor stay in step as in AllExpression and AnyExpression.
    /// </summary>
    [Serializable]
    internal class NoneExpression : ContextExpression
    {
        public NoneExpression(XElement serial)
            : base(serial)
        {
        }

        public NoneExpression(string domain, AQueryExpression childExpression)
            : base(domain, childExpression)
        {
        }

        public override bool Evaluate(IQueryBroker requester, ContextQueryResultTree contextTree)
        {
            // A failed (null) broker reply makes the base false, so it counts as no match here.
            return !base.Evaluate(requester, contextTree);
        }

        public override string GetDescription()
        {
            // For example, domain "X" with child description "c" gives "None_X(c)".
            return "None_" + Domain + "(" + ChildExpression.GetDescription() + ")";
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", 1);
            info.AddValue("domain", Domain);
            info.AddValue("child", ChildExpression);
        }

        public override string ToString()
        {
            return "none";
        }

        public override XElement GetSerializationInternal()
        {
            return new XElement("none",
                new XAttribute("version", 1),
                new XAttribute("domain", Domain),
                ChildExpression.GetSerializationInternal());
        }

        protected NoneExpression(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
