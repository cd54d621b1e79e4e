/*
 * Base for leaf conditions that compare one field, named by a domain and a property, against a
 * stored value using an Operator. Evaluate asks the broker for that field's value within the
 * context tree and, unless the broker returns a None result, hands it to the subclass's typed
 * Evaluate. Subclasses supply the comparison, the allowed operators, the XML element name and an
 * optional exact internal form of the value. The base writes domain, property and operator into
 * both the XML form and the binary SerializationInfo, and reads them back in the matching
 * constructors; subclass constructors must set Value, which the base never fills.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Linq;
using ApplicationQuery.Broker;

namespace ApplicationQuery.Expressions
{
    [Serializable]
    public abstract class APredicate : AQueryExpression
    {
        public abstract ConditionValueType ValueType { get; }

        /// <summary>
        /// Exact, culture-independent form of the compared value; GetSerializationInternal writes
        /// it as the internalvalue attribute only when it is non-null and differs from Value.
        /// </summary>
        protected abstract string InternalValue { get; }

        protected abstract string SerializationName { get; }

        /// <summary>
        /// Receives a broker result whose type is not None and returns whether the field satisfies
        /// Operator against the stored value.
        /// </summary>
        protected abstract bool Evaluate(QueryFieldValue value);

        /// <summary>
        /// Called from the protected constructor before the subclass constructor body runs, so
        /// overrides must decide from the operator alone and not read instance fields.
        /// </summary>
        protected abstract bool IsOperatorSupported(Operator op);

        /// <summary>
        /// Creates a new <see cref="APredicate"/> from serialization.
        /// </summary>
        /// <param name="element">The serialized predicate.</param>
        public APredicate(XElement element)
        {
            // A missing domain, property or operator attribute makes Attribute return null and the
            // Value read throw; an operator name that is not an Operator member makes Enum.Parse
            // throw.
            Domain = element.Attribute("domain").Value;
            Property = element.Attribute("property").Value;
            Operator = (Operator)Enum.Parse(typeof(Operator), element.Attribute("operator").Value);
        }

        public string Domain { get; protected set; }

        public Operator Operator { get; protected set; }

        public string Property { get; protected set; }

        public string Value { get; protected set; }

        public override bool Evaluate(IQueryBroker requester, ContextQueryResultTree contextTree)
        {
            if (requester == null)
                throw new ArgumentNullException("requester");

            // Field lookup is delegated to the broker, which resolves Domain and Property against
            // the supplied context tree.
            QueryFieldValue result = requester.RequestData(new SingleValueQuery(Domain, Property), contextTree);
            // A field the broker cannot supply makes the predicate false whatever the operator, so
            // NotEquals is false here too.
            if (result.ResultType == QueryFieldValueType.None)
                return false;

            return Evaluate(result);
        }

        public override IEnumerable<SingleValueQuery> GetAllQueryFields(QueryFieldSearchType searchType)
        {
            // A leaf reads exactly one field, so the search type is ignored and a single query is
            // yielded.
            yield return new SingleValueQuery(Domain, Property);
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("APredicateVersion", 1);
            info.AddValue("domain", Domain);
            info.AddValue("property", Property);
            info.AddValue("operator", Operator);
        }

        public override XElement GetSerializationInternal()
        {
            // Value must be non-null here, since XAttribute rejects a null value.
            XElement element = new XElement(SerializationName,
                                            new XAttribute("version", 1),
                                            new XAttribute("domain", Domain),
                                            new XAttribute("property", Property),
                                            new XAttribute("operator", Operator.ToString()),
                                            new XAttribute("value", Value));
            // For an integer 42 both forms are "42", so the attribute is left out and readers that
            // look for internalvalue fall back to the value attribute.
            if (InternalValue != null && !Value.Equals(InternalValue))
                element.Add(new XAttribute("internalvalue", InternalValue));
            return element;
        }

        /// <summary>
        /// Checks run in the order property, domain, operator; the first failure throws before
        /// anything is assigned.
        /// </summary>
        protected APredicate(string domain, string property, Operator op)
        {
            if (string.IsNullOrEmpty(property))
                throw new ArgumentNullException("property");
            if (string.IsNullOrEmpty(domain))
                throw new ArgumentNullException("domain");
            if (!IsOperatorSupported(op))
                throw new ArgumentException("Operator not supported.");

            Domain = domain;
            Property = property;
            Operator = op;
        }

        protected APredicate(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Data carrying a version below 1 leaves Domain, Property and Operator unset rather
            // than failing.
            int version = info.GetInt32("APredicateVersion");
            if (version >= 1)
            {
                Domain = info.GetString("domain");
                Property = info.GetString("property");
                Operator = (Operator)info.GetValue("operator", typeof(Operator));
            }
        }

        /// <summary>
        /// Gives the operator text used in subclass ToString output; an operator with no case
        /// yields "UNKNOWN".
        /// </summary>
        protected static string GetOperationExpression(Operator op)
        {
            switch (op)
            {
                case Operator.Equals:
                    return "=";
                case Operator.NotEquals:
                    return "!=";
                case Operator.Like:
                    return "is like";
                case Operator.NotLike:
                    return "is not like";
                case Operator.LessThan:
                    return "<";
                case Operator.LessThanEqual:
                    return "<=";
                case Operator.GreaterThan:
                    return ">";
                case Operator.GreaterThanEqual:
                    return ">=";
                case Operator.Contains:
                    return "contains";
                default:
                    return "UNKNOWN";
            }
        }

        protected string GetQueryString()
        {
            // Domain "Sales" and property "Total" give "[Sales].[Total]".
            return "[" + Domain + "].[" + Property + "]";
        }
    }
}
