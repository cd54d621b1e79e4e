/*
 * Compares a numeric field against a stored double, using an absolute tolerance for Equals and
 * NotEquals and exact comparison for ordering. The number is kept as a double in _value and as a
 * current-culture string in Value. The XML form adds a round-trip invariant string when it differs
 * from Value, and the binary form stores the double.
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
    public class DoublePredicate : APredicate
    {
        /// <summary>
        /// Absolute, not relative, tolerance: with _value 1.0 a field of 1.00005 is Equals and a
        /// field of 1.0002 is not.
        /// </summary>
        private const double EPSILON = 0.0001;

        private readonly double _value;

        /// <summary>
        /// Creates a new predicate which uses double.
        /// </summary>
        /// <param name="domain">The domain part of the query.</param>
        /// <param name="property">The property to query.</param>
        /// <param name="Operator">The operator to apply when evaluating the predicate.</param>
        /// <param name="value">The value to evaluate against.</param>
        public DoublePredicate(string domain, string property, Operator Operator, double value)
            : base(domain, property, Operator)
        {
            Value = value.ToString();
            _value = value;
        }

        /// <summary>
        /// Creates a new <see cref="DoublePredicate"/> from serialization.
        /// </summary>
        /// <param name="serial">The serialized predicate.</param>
        public DoublePredicate(XElement serial)
            : base(serial)
        {
            int version = int.Parse(serial.Attribute("version").Value);
            if (version >= 1)
            {
                Value = serial.Attribute("value").Value;
                var internalvalue = serial.Attribute("internalvalue");
                // internalvalue is left out whenever it matched Value at write time, so the
                // fallback parses Value with the invariant culture; if that parse fails TryParse
                // leaves _value at 0.
                if (internalvalue != null)
                    _value = double.Parse(internalvalue.Value, CultureInfo.InvariantCulture);
                else
                    double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out _value);
            }
        }

        public override ConditionValueType ValueType
        {
            get { return ConditionValueType.Double; }
        }

        #region Overrides of APredicate

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("DoublePredicateVersion", 1);
            info.AddValue("value", _value);
        }
        public override string ToString()
        {
            return "{" + GetQueryString() + " " + GetOperationExpression(Operator) + " " + _value + "}";
        }

        #endregion

        #region protected

        protected DoublePredicate(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("DoublePredicateVersion");
            if (version >= 1)
            {
                _value = info.GetDouble("value");
                // Value is regenerated in the current culture rather than restored.
                Value = _value.ToString();
            }
        }

        protected override string InternalValue
        {
            // The "R" format guarantees that parsing the string gives back the identical double.
            get { return _value.ToString("R", CultureInfo.InvariantCulture); }
        }

        protected override string SerializationName
        {
            get { return "double"; }
        }

        protected override bool Evaluate(QueryFieldValue value)
        {
            // A field without a numeric value is false for every operator.
            if (!value.DoubleValue.HasValue) return false;

            double valueDbl = value.DoubleValue.Value;
            switch (Operator)
            {
                case Operator.Equals:
                    return Math.Abs(_value - valueDbl) < EPSILON;
                case Operator.NotEquals:
                    return Math.Abs(_value - valueDbl) > EPSILON;
                case Operator.LessThan:
                    // Ordering is exact with the field on the left: _value 10 and a field of
                    // 9.99999 make LessThan true even though Equals is also true within EPSILON.
                    return valueDbl < _value;
                case Operator.LessThanEqual:
                    return valueDbl <= _value;
                case Operator.GreaterThan:
                    return valueDbl > _value;
                case Operator.GreaterThanEqual:
                    return valueDbl >= _value;
                default:
                    return false;
            }
        }


        protected override bool IsOperatorSupported(Operator op)
        {
            // Same six comparison operators as the other numeric predicates; string operators make
            // the base constructor throw.
            return op == Operator.Equals || op == Operator.NotEquals ||
                   op == Operator.GreaterThan || op == Operator.GreaterThanEqual ||
                   op == Operator.LessThan || op == Operator.LessThanEqual;
        }

        #endregion
    }
}
