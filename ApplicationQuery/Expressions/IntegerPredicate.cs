/*
 * Compares an integer field against a stored int with exact comparisons. The int lives in _value
 * and Value holds its current-culture string. The XML constructor reads the value attribute back
 * with the invariant culture and ignores internalvalue, while the binary form stores the int
 * itself.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Linq;
using ApplicationQuery.Broker;

namespace ApplicationQuery.Expressions
{
    [Serializable]
    public class IntegerPredicate : APredicate
    {
        /// <summary>
        /// Used for every comparison; Value is kept only for display and XML.
        /// </summary>
        private readonly int _value;

        /// <summary>
        /// Creates a new predicate which uses ints.
        /// </summary>
        /// <param name="domain">The domain part of the query.</param>
        /// <param name="property">The property to query.</param>
        /// <param name="Operator">The operator to apply when evaluating the predicate.</param>
        /// <param name="value">The value to evaluate against.</param>
        public IntegerPredicate(string domain, string property, Operator Operator, int value)
            : base(domain, property, Operator)
        {
            Value = value.ToString();
            _value = value;
        }

        /// <summary>
        /// Creates a new <see cref="IntegerPredicate"/> from serialization.
        /// </summary>
        /// <param name="serial">The serialized predicate.</param>
        public IntegerPredicate(XElement serial)
            : base(serial)
        {
            int version = int.Parse(serial.Attribute("version").Value);
            if (version >= 1)
            {
                Value = serial.Attribute("value").Value;
                // A value attribute that is not an integer or is out of range makes int.Parse
                // throw.
                _value = int.Parse(Value, CultureInfo.InvariantCulture);
            }
        }

        public override ConditionValueType ValueType
        {
            get { return ConditionValueType.Integer; }
        }

        #region Overrides of APredicate

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("IntegerPredicateVersion", 1);
            // Written after the base keys so one SerializationInfo carries both levels, each with
            // its own version key.
            info.AddValue("value", _value);
        }

        public override string ToString()
        {
            return "{" + GetQueryString() + " " + GetOperationExpression(Operator) + " " + _value + "}";
        }

        #endregion

        #region protected

        protected IntegerPredicate(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("IntegerPredicateVersion");
            if (version >= 1)
            {
                _value = info.GetInt32("value");
                // Value is regenerated from the restored int.
                Value = _value.ToString();
            }
        }

        protected override string InternalValue
        {
            // Normally the same text as Value, in which case the XML writer leaves out the
            // internalvalue attribute.
            get { return _value.ToString(CultureInfo.InvariantCulture); }
        }

        protected override string SerializationName
        {
            get { return "integer"; }
        }

        protected override bool Evaluate(QueryFieldValue value)
        {
            // No integer value in the field makes every operator false.
            if (!value.IntValue.HasValue) return false;

            int valueInt = value.IntValue.Value;
            switch (Operator)
            {
                case Operator.Equals:
                    return _value == valueInt;
                case Operator.NotEquals:
                    return _value != valueInt;
                case Operator.LessThan:
                    // Comparisons read as field against stored value: with _value 10 a field of 7
                    // satisfies LessThan and LessThanEqual but not GreaterThan.
                    return valueInt < _value;
                case Operator.LessThanEqual:
                    return valueInt <= _value;
                case Operator.GreaterThan:
                    return valueInt > _value;
                case Operator.GreaterThanEqual:
                    return valueInt >= _value;
                default:
                    return false;
            }
        }

        protected override bool IsOperatorSupported(Operator op)
        {
            // Limits to the six comparisons; the base constructor throws ArgumentException for
            // Like, NotLike or Contains.
            return op == Operator.Equals || op == Operator.NotEquals ||
                   op == Operator.GreaterThan || op == Operator.GreaterThanEqual ||
                   op == Operator.LessThan || op == Operator.LessThanEqual;
        }

        #endregion
    }
}
