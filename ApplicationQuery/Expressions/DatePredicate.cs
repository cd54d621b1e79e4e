/*
 * Compares the date part of a field against a stored calendar date, ignoring time of day on both
 * sides. The date used for comparison lives in _value, while Value holds a current-culture display
 * string. The XML form keeps the exact date as a UTC universal-sortable string in internalvalue,
 * and the binary form stores the DateTime itself.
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
    public class DatePredicate : APredicate
    {
        /// <summary>
        /// Set by the public constructor to a date whose time component is zero.
        /// </summary>
        private readonly DateTime _value;

        /// <summary>
        /// Creates a new predicate which uses the date value (ignores any potential time).
        /// </summary>
        /// <param name="domain">The domain part of the query.</param>
        /// <param name="property">The property to query.</param>
        /// <param name="Operator">The operator to apply when evaluating the predicate.</param>
        /// <param name="value">The value to evaluate against.</param>
        public DatePredicate(string domain, string property, Operator Operator, DateTime value)
            : base(domain, property, Operator)
        {
            // Value is only for display and XML output; comparisons use _value.
            Value = value.Date.ToString();
            _value = value.Date;
        }

        /// <summary>
        /// Creates a new <see cref="DatePredicate"/> from serialization.
        /// </summary>
        /// <param name="serial">The serialized predicate.</param>
        public DatePredicate(XElement serial)
            : base(serial)
        {
            int version = int.Parse(serial.Attribute("version").Value);
            if (version >= 1)
            {
                Value = serial.Attribute("value").Value;
                // Without an internalvalue attribute _value keeps its default DateTime, because
                // the display string in Value is not parsed.
                var internalvalue = serial.Attribute("internalvalue");
                // The UTC string is parsed as universal and brought back to local time, so local
                // midnight written from a zone two hours ahead of UTC as 22:00 of the previous day
                // with Z comes back as local midnight.
                if (internalvalue != null)
                    _value = DateTime.Parse(internalvalue.Value, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal).ToLocalTime();
            }
        }

        public override ConditionValueType ValueType
        {
            get { return ConditionValueType.Date; }
        }

        #region Overrides of APredicate

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base keys are written first so the base deserializing constructor finds domain,
            // property and operator.
            base.GetObjectData(info, context);
            info.AddValue("DatePredicateVersion", 1);
            info.AddValue("value", _value);
        }

        public override string ToString()
        {
            return "{" + GetQueryString() + " " + GetOperationExpression(Operator) + " " + _value.ToShortDateString() + "}";
        }

        #endregion

        #region protected

        protected DatePredicate(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("DatePredicateVersion");
            if (version >= 1)
            {
                _value = info.GetDateTime("value");
                // Value is rebuilt from the restored date in the current culture, so it can differ
                // from the string held before serialization.
                Value = _value.ToString();
            }
        }

        protected override string InternalValue
        {
            // Converts to UTC before formatting, pairing with the universal parse and ToLocalTime
            // in the XML constructor.
            get { return _value.ToUniversalTime().ToString(CultureInfo.InvariantCulture.DateTimeFormat.UniversalSortableDateTimePattern, CultureInfo.InvariantCulture); }
        }

        protected override string SerializationName
        {
            get { return "date"; }
        }

        protected override bool Evaluate(QueryFieldValue value)
        {
            // A field with no date value fails every operator, NotEquals included.
            if (!value.DateValue.HasValue) return false;

            // Time of day in the field is dropped, so any time on the stored day counts as Equals.
            DateTime valueDate = value.DateValue.Value.Date;
            switch (Operator)
            {
                case Operator.Equals:
                    return _value == valueDate;
                case Operator.NotEquals:
                    return _value != valueDate;
                // Each case is written with the operands flipped but reads as field versus stored
                // date: a field one day before the stored date gives _value > valueDate, so
                // LessThan is true.
                case Operator.LessThan:
                    return _value > valueDate;
                case Operator.LessThanEqual:
                    return _value >= valueDate;
                case Operator.GreaterThan:
                    return _value < valueDate;
                case Operator.GreaterThanEqual:
                    return _value <= valueDate;
                default:
                    return false;
            }
        }

        protected override bool IsOperatorSupported(Operator op)
        {
            // Like, NotLike and Contains are rejected, so the base constructor throws
            // ArgumentException for them.
            return op == Operator.Equals || op == Operator.NotEquals ||
                   op == Operator.GreaterThan || op == Operator.GreaterThanEqual ||
                   op == Operator.LessThan || op == Operator.LessThanEqual;
        }

        #endregion
    }
}
