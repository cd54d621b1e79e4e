/*
 * Compares a text field against a stored string by exact match, wildcard match, or membership in a
 * delimited list. Value keeps the string as given, and _pattern holds either the same string or,
 * for Like and NotLike, an anchored regular expression built from * and ? wildcards. Both are
 * carried through the XML and binary forms, so the regex is not rebuilt on load.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ApplicationQuery.Broker;

namespace ApplicationQuery.Expressions
{
    [Serializable]
    public class StringPredicate : APredicate
    {
        /// <summary>
        /// For Equals, NotEquals and Contains this equals Value; for Like and NotLike it is the
        /// converted regex.
        /// </summary>
        private readonly string _pattern;

        /// <summary>
        /// Creates a new predicate which uses strings.
        /// </summary>
        /// <param name="domain">The domain part of the query.</param>
        /// <param name="property">The property to query.</param>
        /// <param name="Operator">The operator to apply when evaluating the predicate.</param>
        /// <param name="value">The value to evaluate against.</param>
        public StringPredicate(string domain, string property, Operator Operator, string value)
            : base(domain, property, Operator)
        {
            Value = value;
            // Like and NotLike with a null or empty value throw ArgumentNullException from
            // ConvertWildcardToRegex.
            _pattern = Operator == Operator.Like || Operator == Operator.NotLike ?
                       ConvertWildcardToRegex(value) : value;
        }

        /// <summary>
        /// Creates a new <see cref="StringPredicate"/> from serialization.
        /// </summary>
        /// <param name="serial">The serialized predicate.</param>
        public StringPredicate(XElement serial)
            : base(serial)
        {
            int version = int.Parse(serial.Attribute("version").Value);
            if (version >= 1)
            {
                Value = serial.Attribute("value").Value;
                // internalvalue is written only when _pattern differs from Value, so its absence
                // means the pattern is the value itself.
                var pattern = serial.Attribute("internalvalue");
                if (pattern != null)
                    _pattern = pattern.Value;
                else
                    _pattern = Value;
            }
        }

        public override ConditionValueType ValueType
        {
            get { return ConditionValueType.String; }
        }

        #region Overrides of APredicate

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("StringPredicateVersion", 1);
            info.AddValue("value", Value);
            // The pattern is stored alongside the value so deserialization does not reconvert the
            // wildcard.
            info.AddValue("pattern", _pattern);
        }

        public override string ToString()
        {
            return "{" + GetQueryString() + " " + GetOperationExpression(Operator) + " '" + Value + "'}";
        }

        #endregion

        #region protected

        protected StringPredicate(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("StringPredicateVersion");
            if (version >= 1)
            {
                Value = info.GetString("value");
                _pattern = info.GetString("pattern");
            }
        }

        protected override string InternalValue
        {
            get { return _pattern; }
        }

        protected override string SerializationName
        {
            get { return "string"; }
        }

        protected override bool Evaluate(QueryFieldValue value)
        {
            string valueStr = value.StringValue;
            // A field without a string value is false for every operator, NotEquals and NotLike
            // included.
            if (valueStr == null)
                return false;

            switch (Operator)
            {
                case Operator.Equals:
                    // string.Equals here is an ordinal, case-sensitive comparison, while Like and
                    // NotLike ignore case.
                    return Value.Equals(valueStr);
                case Operator.NotEquals:
                    return !Value.Equals(valueStr);
                case Operator.Like:
                    return Regex.IsMatch(valueStr, _pattern, RegexOptions.IgnoreCase);
                case Operator.NotLike:
                    return !Regex.IsMatch(valueStr, _pattern, RegexOptions.IgnoreCase);
                case Operator.Contains:
                    // The field's text is the list: a field of "red; green |blue" with a stored
                    // "green" splits and trims to red, green and blue, so Contains is true.
                    return IsValueInList(_pattern, valueStr);
                default:
                    return false;
            }
        }

        protected override bool IsOperatorSupported(Operator op)
        {
            return op == Operator.Equals || op == Operator.NotEquals ||
                   op == Operator.Like || op == Operator.NotLike ||
                   op == Operator.Contains;
        }

        #endregion

        /// <summary>
        /// Escapes the text, then turns the escaped * and ? into .* and ., anchored at both ends:
        /// "ab*c?" becomes "^ab.*c.$", so the whole field must match.
        /// </summary>
        private static string ConvertWildcardToRegex(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                throw new ArgumentNullException("pattern");

            return "^"+Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".")+"$";
        }

        private bool IsValueInList(string value, string list)
        {
            // Items are trimmed but compared exactly and case-sensitively; a list with no
            // separator is a single item.
            return list.Split(new[] { ',', '|', ';' }).Select(s => s.Trim()).Any(t => t == value);
        }
    }
}
