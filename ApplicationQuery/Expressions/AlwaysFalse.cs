/*
 * A constant query expression that evaluates to false without consulting the broker or the context
 * tree. It requests no query fields and describes itself as "False". It serializes as a bare
 * <false/> XML element, or as binary fields version 1 and value false.
 */
using System;
using System.Collections.Generic;
using ApplicationQuery.Broker;
using ApplicationQuery.Broker;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace ApplicationQuery.Expressions
{
    /// <summary>
    /// Simple query expression that always evaluates to always false.
    /// </summary>
    [Serializable]
    public class AlwaysFalse : AQueryExpression
    {
        public AlwaysFalse() : base() { }

        public override bool Evaluate(ApplicationQuery.Broker.IQueryBroker requester, ApplicationQuery.Broker.ContextQueryResultTree contextTree)
        {
            return false;
        }

        public override IEnumerable<ApplicationQuery.Broker.SingleValueQuery> GetAllQueryFields(QueryFieldSearchType searchType)
        {
            // An empty array rather than null, so enumerating the fields of this expression yields
            // nothing.
            return new ApplicationQuery.Broker.SingleValueQuery[] { };
        }

        public override string GetDescription()
        {
            return "False";
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", 1);
            info.AddValue("value", false);
        }

        public override System.Xml.Linq.XElement GetSerializationInternal()
        {
            return new XElement("false");
        }

        /// <summary>
        /// The info argument is ignored: the stored version and value are never read back, because
        /// an instance can only ever evaluate to false.
        /// </summary>
        protected AlwaysFalse(SerializationInfo info, StreamingContext context) : base() { }
    }
}
