/*
 * A constant query expression that evaluates to true whatever broker or context tree is passed. It
 * requests no query fields and describes itself as "True". It serializes either as a bare <true/>
 * XML element or as binary fields version 1 and value true.
 */
using System;
using System.Collections.Generic;
using ApplicationQuery.Broker;
using ApplicationQuery.Broker;
using System.Runtime.Serialization;

namespace ApplicationQuery.Expressions
{
    /// <summary>
    /// Simple query expression that always evaluates to always true.
    /// </summary>
    [Serializable]
    public class AlwaysTrue : AQueryExpression, System.Runtime.Serialization.ISerializable
    {
        public AlwaysTrue() : base() { }

        public override bool Evaluate(ApplicationQuery.Broker.IQueryBroker requester, ApplicationQuery.Broker.ContextQueryResultTree contextTree)
        {
            return true;
        }

        public override IEnumerable<ApplicationQuery.Broker.SingleValueQuery> GetAllQueryFields(QueryFieldSearchType searchType)
        {
            // Returns an empty array, never null, because a constant result depends on no query
            // field.
            return new ApplicationQuery.Broker.SingleValueQuery[] { };
        }

        public override string GetDescription()
        {
            return "True";
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", 1);
            info.AddValue("value", true);
        }

        public override System.Xml.Linq.XElement GetSerializationInternal()
        {
            return new System.Xml.Linq.XElement("true");
        }

        /// <summary>
        /// Nothing is read from info: the written version and value fields are not needed to
        /// rebuild an expression whose result is fixed.
        /// </summary>
        protected AlwaysTrue(SerializationInfo info, StreamingContext context) : base() { }
    }
}
