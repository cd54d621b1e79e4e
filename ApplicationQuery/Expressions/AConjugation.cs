/*
 * Models an AND/OR style node over an ordered list of child expressions, whose keyword comes from
 * the subclass's Verb. The list is filled by the constructors, by XML loading through
 * AQueryExpression.LoadSerialization for each child element, or by binary deserialization. It is
 * written back out either as an element named after the lowercased Verb or as a SerializationInfo
 * entry. Descriptions and field lookups recurse into each child in list order.
 */
namespace ApplicationQuery.Expressions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Broker;
    using System.Xml.Linq;

    /// <summary>
    /// Represents a logical conjunction, like &amp;&amp; or ||.
    /// </summary>
    [Serializable, DebuggerDisplay("{ToString()}")]
    public abstract class AConjugation : AQueryExpression
    {
        /// <summary>
        /// The string representation of the conjugation, es: "AND", or "OR".
        /// </summary>
        protected abstract string Verb { get; }

        /// <summary>
        /// Starts empty, so the protected parameterless constructor and the XML constructor can
        /// append straight into it.
        /// </summary>
        private List<AQueryExpression> _predicates = new List<AQueryExpression>();

        public AConjugation(XElement serial)
        {
            // The version attribute must exist and parse as an integer; children are read only for
            // version 1 or later, otherwise the list stays empty.
            int version = int.Parse(serial.Attribute("version").Value);

            if (version >= 1)
            {
                foreach (var child in serial.Elements())
                {
                    this.Predicates.Add(AQueryExpression.LoadSerialization(child));
                }
            }
        }

        public IList<AQueryExpression> Predicates
        {
            get
            {
                return _predicates;
            }
            protected set
            {
                // A List is stored as is, so later changes made through the caller's reference
                // show through here; any other IList is copied.
                var lstPreds = value as List<AQueryExpression>;
                if (lstPreds != null)
                {
                    _predicates = lstPreds;
                }
                else
                {
                    _predicates = new List<AQueryExpression>(value);
                }
            }
        }

        public override IEnumerable<SingleValueQuery> GetAllQueryFields(QueryFieldSearchType searchType)
        {
            // Without IncludeChildren nothing is yielded; with it, each predicate's fields are
            // streamed in order, passing the same searchType down so nested conjugations apply the
            // same rule.
            if (EnumExtensions.HasFlag(searchType, QueryFieldSearchType.IncludeChildren))
            {
                foreach (var pred in _predicates)
                {
                    foreach (var queryField in pred.GetAllQueryFields(searchType))
                    {
                        yield return queryField;
                    }
                }
            }
        }

        public override string GetDescription()
        {
            // At least two predicates are needed; e.g. children described as A and B with Verb AND
            // give "(A AND B)".
            if (Predicates.Count < 2)
            {
                throw new Exception("Cannot generate description for incomplete OR statement.");
            }

            var s = string.Join(" " + this.Verb + " ", Predicates.Select(p => p.GetDescription()).ToArray());

            if (string.IsNullOrEmpty(s))
            {
                throw new Exception("Unable to format predicate.");
            }

            return "(" + s + ")";
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("AConjugationVersion", 1);
            // These keys must match those read back by the SerializationInfo constructor.
            info.AddValue("predicates", this.Predicates);
        }

        public override string ToString()
        {
            return this.Verb;
        }

        public override XElement GetSerializationInternal()
        {
            // The element name must lower to a name LoadSerialization recognises, such as "and" or
            // "or", or the XML cannot be read back.
            var eleOR = new XElement(Verb.ToLower());
            eleOR.Add(new XAttribute("version", 1));

            foreach (AQueryExpression p in this.Predicates)
            {
                eleOR.Add(p.GetSerializationInternal());
            }

            return eleOR;
        }

        protected AConjugation()
        {
        }

        protected AConjugation(IEnumerable<AQueryExpression> predicates)
        {
            // Every item is checked before any is added, so one null rejects the whole set and
            // leaves the list empty.
            if (predicates.ToArray().Any(p => p == null))
            {
                throw new ArgumentNullException("predicates");
            }

            foreach (var pred in predicates)
            {
                this.Predicates.Add(pred);
            }
        }

        protected AConjugation(params AQueryExpression[] predicates)
        {
            if (predicates == null)
            {
                throw new ArgumentNullException("predicates");
            }

            if (predicates.Any(p => p == null))
            {
                throw new ArgumentNullException("predicates");
            }

            foreach (var pred in predicates)
            {
                this.Predicates.Add(pred);
            }
        }

        protected AConjugation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Replaces the initial empty list with the deserialized one.
            if (info.GetInt32("AConjugationVersion") >= 1)
            {
                _predicates = (List<AQueryExpression>)info.GetValue("predicates", typeof(List<AQueryExpression>));
            }
        }
    }
}
