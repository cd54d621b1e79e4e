using System;
using System.Text;
using ApplicationQuery.Broker;
using System.Linq.Expressions;
using System.Security.Permissions;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace ApplicationQuery.Expressions
{
    /// <summary>
    /// Serializable counterpart of AllExpression over a domain. GetObjectData and the protected
    /// (info, context) constructor must stay in step for standard serialization.
    /// </summary>
    [Serializable]
    internal class AnyExpression : ContextExpression
    {
        /// <summary>
        /// Preferred constructor - universal to all descendants
        /// </summary>
        /// <param name="serial"></param>
        public AnyExpression(string serial)
            : this(XElement.Parse(serial))
        {

        }

        /// <summary>
        /// Preferred constructor - universal to all descendants
        /// </summary>
        /// <param name="serial"></param>
        public AnyExpression(XElement serial)
            : base(serial)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="level">specifies the domain</param>
        /// <param name="childExpression"></param>
        public AnyExpression(string level, AQueryExpression childExpression)
            : base(level, childExpression)
        {
        }

        #region Serialization support

        /// <summary>
        /// Textual representation of the expression
        /// </summary>
        /// <returns>Exact repr</returns>
        public override string GetDescription()
        {
            // For example, domain "X" with child description "c" gives "Any_X(c)".
            return "Any_" + Domain + "(" +  ChildExpression.GetDescription() + ")";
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
            return "any";
        }

        public override XElement GetSerializationInternal()
        {
            // The element name "any" sets it apart from "all"; the child is nested as the only
            // sub-element.
            XElement serial = new XElement("any",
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
        protected AnyExpression()
            : base()
        {
        }
        /// <summary>
        /// Deserializes the association
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected AnyExpression(SerializationInfo info, StreamingContext context)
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
