using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// Describes the value of a query field result.
    /// </summary>
    /// <remarks>QueryFieldValue compares by value: compare results with equals, not reference.</remarks>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{StringValue}")]
    public class QueryFieldValue : ISerializable, IEquatable<QueryFieldValue>
    {
        /// <summary>A QueryFieldValue that represents no result.</summary>
        public static readonly QueryFieldValue NoResult = new QueryFieldValue();

        /// <summary>True if this instance holds a result value.</summary>
        public readonly bool HasValue;

        /// <summary>
        /// Initializes a query field value that represents no result.
        /// </summary>
        public QueryFieldValue()
        {
            ResultType = QueryFieldValueType.None;

            HasValue = false;
        }

        /// <summary>
        /// Initializes a query field value.
        /// </summary>
        public QueryFieldValue(DateTime value)
        {
            ResultType = QueryFieldValueType.Date;

            DateValue = value;

            HasValue = true;
        }

        /// <summary>
        /// Initializes a query field value.
        /// </summary>
        public QueryFieldValue(string value)
        {
            ResultType = QueryFieldValueType.String;

            // A null string still counts as a result: ResultType is String and HasValue is true.
            StringValue = value;

            HasValue = true;
        }

        /// <summary>
        /// Initializes a query field value.
        /// </summary>
        public QueryFieldValue(double value)
        {
            ResultType = QueryFieldValueType.Double;

            DoubleValue = value;

            HasValue = true;
        }

        /// <summary>
        /// Initializes a query field value.
        /// </summary>
        public QueryFieldValue(int value)
        {
            ResultType = QueryFieldValueType.Integer;

            IntValue = value;

            HasValue = true;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        protected QueryFieldValue(SerializationInfo info, StreamingContext context)
        {
            // The "resultType" and "value" keys must match those written in GetObjectData. None
            // and unknown types carry no "value" entry, so HasValue stays false for them.
            ResultType = (QueryFieldValueType)info.GetInt32("resultType");

            switch (ResultType)
            {
                case QueryFieldValueType.Date:
                    DateValue = info.GetDateTime("value");
                    HasValue = true;
                    break;
                case QueryFieldValueType.String:
                    StringValue = info.GetString("value");
                    HasValue = true;
                    break;
                case QueryFieldValueType.Double:
                    DoubleValue = info.GetDouble("value");
                    HasValue = true;
                    break;
                case QueryFieldValueType.Integer:
                    IntValue = info.GetInt32("value");
                    HasValue = true;
                    break;
            }

        }

        /// <summary>
        /// Gets the date value from the query result.  Null if the result value is not of Date type.
        /// </summary>
        public DateTime? DateValue { get; private set; }
        
        /// <summary>
        /// Gets the double value from the query result.  Null if the result value is not of a Double type.
        /// </summary>
        public double? DoubleValue { get; private set; }
        
        /// <summary>
        /// Gets the int value of the query result.  Null if the result value is not of Integer type.
        /// </summary>
        public int? IntValue { get; private set; }

        /// <summary>
        /// Gets the type of value returned from the query result that contains this value.
        /// </summary>
        public QueryFieldValueType ResultType { get; private set; }

        /// <summary>
        /// Gets the string value of the query result.  If the value is not set in the query result type, 
        /// it is converted from whatever the query result type is.
        /// </summary>
        public string StringValue
        {
            get
            {
                // Non-String values are converted once and cached. The check is on emptiness, so a
                // None value's empty text is rebuilt on each read. A String value returns exactly
                // what was stored, which may be null.
                if(ResultType != QueryFieldValueType.String && string.IsNullOrEmpty(_stringValue))
                {
                    switch(ResultType)
                    {
                        case QueryFieldValueType.None:
                            _stringValue = string.Empty;
                            break;
                        case QueryFieldValueType.Double:
                            // Nullable ToString uses the current culture at the first read, and
                            // the cached text keeps that form afterwards. For example, 1.5 may
                            // become "1,5" under a culture that uses a decimal comma.
                            _stringValue = DoubleValue.ToString();
                            break;
                        case QueryFieldValueType.Integer:
                            _stringValue = IntValue.ToString();
                            break;
                        case QueryFieldValueType.Date:
                            _stringValue = DateValue.ToString();
                            break;
                        default:
                            // Reached only when ResultType is outside the enum's known members,
                            // for example an unknown integer read during deserialization.
                            throw new Exception(string.Format("Cannot convert {0} to string.", ResultType));
                    }
                }

                return _stringValue;
            }
            private set
            {
                _stringValue = value;
            }
        }
        private string _stringValue;

        /// <summary>
        /// Serialization information for the query field value.
        /// </summary>
        /// <param name="info">SerializationInfo object.</param>
        /// <param name="context">Streaming context.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Boxing a nullable that has a value stores the underlying type, which lets the
            // constructor read it back with GetDouble, GetInt32 or GetDateTime.
            info.AddValue("resultType", (int)ResultType);

            switch(ResultType)
            {
                case QueryFieldValueType.String:
                    info.AddValue("value", StringValue);
                    break;
                case QueryFieldValueType.Double:
                    info.AddValue("value", DoubleValue);
                    break;
                case QueryFieldValueType.Integer:
                    info.AddValue("value", IntValue);
                    break;
                case QueryFieldValueType.Date:
                    info.AddValue("value", DateValue);
                    break;
            }
        }

        /// <summary>
        /// Serialization information for the query field value.
        /// </summary>
        /// <param name="info">SerializationInfo object.</param>
        /// <param name="context">Streaming context.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The null check sits here so that overrides of the protected method always receive a
            // non-null info.
            if(info == null)
                throw new ArgumentNullException("info");

            GetObjectData(info, context);
        }

        public static bool operator !=(QueryFieldValue a, QueryFieldValue b)
        {
            return (a == b) == false;
        }

        public static bool operator ==(QueryFieldValue a, QueryFieldValue b)
        {
            // ReferenceEquals is needed because using == on the operands would call this operator
            // again. The first check also makes two nulls equal.
            if(object.ReferenceEquals(a, b))
                return true;

            if(object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
                return false;

            return a.InternalEquals(b);
        }

        /// <summary>
        /// Returns if the instance of the passed object is equal.  
        /// </summary>
        /// <param name="other">Object to compare.</param>
        /// <returns>True if the object is a QueryFieldValue and the values are equal.</returns>
        public bool Equals(QueryFieldValue other)
        {
            // This uses the overloaded operator, which returns before InternalEquals when other is
            // null.
            if(other == null)
                return false;

            return InternalEquals(other);
        }

        /// <summary>
        /// Returns if the instance of the passed object is equal.  
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>True if the object is a QueryFieldValue and the values are equal.</returns>
        public override bool Equals(object obj)
        {
            if(obj == null)
                return false;

            QueryFieldValue q = obj as QueryFieldValue;

            // Any non-null object that is not a QueryFieldValue is not equal.
            if(q == null)
                return false;

            return InternalEquals(q);
        }

        public override int GetHashCode()
        {
            // Equal values must give equal hashes. None and unknown types share one constant hash,
            // matching InternalEquals, where every None equals every other None.
            switch (ResultType)
            {
                case QueryFieldValueType.None:
                    return "NOVALUE".GetHashCode();
                case QueryFieldValueType.String:
                    return _stringValue == null ? 0 : _stringValue.GetHashCode();
                case QueryFieldValueType.Double:
                    return DoubleValue.GetHashCode();
                case QueryFieldValueType.Integer:
                    return IntValue.GetHashCode();
                case QueryFieldValueType.Date:
                    return DateValue.GetHashCode();
                default:
                    return "NOVALUE".GetHashCode();
            }
        }

        private bool InternalEquals(QueryFieldValue other)
        {
            // The comparison is chosen by this instance's ResultType alone. The other instance's
            // type is checked only in the None case. A String compares against the other's
            // StringValue, which converts non-String values to text. Double, Integer and Date
            // compare nullables, so they are false when the other instance lacks that kind of
            // value.
            switch (ResultType)
            {
                case QueryFieldValueType.None:
                    return other.ResultType == QueryFieldValueType.None;  //no result is equal to other no result
                case QueryFieldValueType.String:
                    return other.StringValue == this.StringValue;
                case QueryFieldValueType.Double:
                    return other.DoubleValue == this.DoubleValue;
                case QueryFieldValueType.Integer:
                    return other.IntValue == this.IntValue;
                case QueryFieldValueType.Date:
                    if(other.DateValue == null || this.DateValue == null) //if one is null, but not both, these are not equal
                        return other.DateValue == null && this.DateValue == null; //therefore they are only equal if both are null
                    else
                        return other.DateValue == this.DateValue;
                // An unknown ResultType never compares equal, even to the same instance's values.
                default:
                    return false;
            }
        }
    }
}
