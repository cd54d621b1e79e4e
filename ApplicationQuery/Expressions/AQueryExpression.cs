/*
 * Defines the common contract for query expression nodes: evaluation against an IQueryBroker,
 * collection of the SingleValueQuery fields a tree needs, a text description, and XML or binary
 * serialization. LoadSerialization is the single XML entry point. It maps an element name to a
 * concrete node type, whose XElement constructor then reads attributes and recurses into children
 * through this same method.
 */
namespace ApplicationQuery.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Xml.Linq;
    using Broker;

    /// <summary>
    /// This is the ABC for logic expressions. It defines the abstract method
    /// for evaluating a query with a data request class.
    /// </summary>
    [Serializable]
    public abstract class AQueryExpression : ISerializable
    {
        public abstract bool Evaluate(IQueryBroker requester, ContextQueryResultTree contextTree);

        /// <summary>
        /// Passing a null tree makes nodes such as CountExpression build their own tree and treat
        /// themselves as top level.
        /// </summary>
        public virtual bool Evaluate(IQueryBroker requester)
        {
            return this.Evaluate(requester, null);
        }

        public abstract IEnumerable<SingleValueQuery> GetAllQueryFields(QueryFieldSearchType searchType);

        public IEnumerable<SingleValueQuery> GetAllQueryFields()
        {
            return this.GetAllQueryFields(QueryFieldSearchType.Default);
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public abstract void GetObjectData(SerializationInfo info, StreamingContext context);

        /// <summary>
        /// Subclasses without an override fall back to ToString, which for conjugations is just the
        /// verb.
        /// </summary>
        public virtual string GetDescription()
        {
            return this.ToString();
        }

        /// <summary>
        /// Returns the XML from GetSerializationInternal as text, which LoadSerialization(string)
        /// can parse back.
        /// </summary>
        public string GetSerialization()
        {
            return this.GetSerializationInternal().ToString();
        }

        public abstract XElement GetSerializationInternal();

        public static AQueryExpression LoadSerialization(string serial)
        {
            return LoadSerialization(XElement.Parse(serial));
        }

        public static AQueryExpression LoadSerialization(XElement serial)
        {
            if (serial == null)
            {
                throw new ArgumentNullException("serial");
            }

            // The element name is matched exactly and case-sensitively, and an unknown name
            // throws. Each name here must match what the matching class writes from
            // GetSerializationInternal.
            switch (serial.Name.ToString())
            {
                case "or":
                    return new Or(serial);

                case "and":
                    return new And(serial);

                case "string":
                    return new StringPredicate(serial);

                case "date":
                    return new DatePredicate(serial);

                case "double":
                    return new DoublePredicate(serial);

                case "integer":
                    return new IntegerPredicate(serial);

                // The constant nodes carry no state, so their element is not read any further.
                case "true":
                    return new AlwaysTrue();

                case "false":
                    return new AlwaysFalse();

                case "context":
                    return new ContextExpression(serial);

                case "all":
                    return new AllExpression(serial);

                case "none":
                    return new NoneExpression(serial);

                case "any":
                    return new AnyExpression(serial);

                case "count":
                    return new CountExpression(serial);

                default:
                    throw new Exception("Unknown serialization XML.");
            }
        }

        protected AQueryExpression(SerializationInfo info, StreamingContext context)
        {
        }

        protected AQueryExpression()
        {
        }
    }
}
