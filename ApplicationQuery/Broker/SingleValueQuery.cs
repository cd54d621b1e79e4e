/*
 * Names one value by a domain and property pair, with equality and hashing based on both strings,
 * so instances work as dictionary keys. The equality operators and both Equals overloads all end
 * in InternalEquals, which compares the two strings. The pair can be written with ISerializable
 * along with a version number that the deserialization constructor checks before reading.
 */
namespace ApplicationQuery.Broker
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [DebuggerDisplay("{Domain}.{Property}"), Serializable]
    public class SingleValueQuery : IEquatable<SingleValueQuery>, ISerializable
    {
        private const int SERIALIZATION_VERSION = 1;

        public SingleValueQuery(string domain, string property)
        {
            this.Domain = domain;
            this.Property = property;
        }

        public string Domain { get; private set; }

        public string Property { get; private set; }

        public string GetKey()
        {
            // Domain "Quote" and Property "Total" give "Quote::Total".
            return this.Domain + "::" + this.Property;
        }

        public static bool operator !=(SingleValueQuery a, SingleValueQuery b)
        {
            return !(a == b);
        }

        public static bool operator ==(SingleValueQuery a, SingleValueQuery b)
        {
            // The casts to object keep these checks from calling this operator again; two nulls
            // are equal.
            if ((object)a == (object)b)
            {
                return true;
            }
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            return a.InternalEquals(b);
        }

        public bool Equals(SingleValueQuery other)
        {
            // This goes through the overloaded operator, which returns true only when other is
            // null.
            if (other == (SingleValueQuery)null)
            {
                return false;
            }
            return this.InternalEquals(other);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            SingleValueQuery other = obj as SingleValueQuery;
            // A non-null argument of another type is not equal.
            if (other == (SingleValueQuery)null)
            {
                return false;
            }

            return this.InternalEquals(other);
        }

        public override int GetHashCode()
        {
            // Hashes the same text as GetKey, so pairs that are equal under InternalEquals hash
            // alike.
            return (this.Domain + "::" + this.Property).GetHashCode();
        }

        private bool InternalEquals(SingleValueQuery other)
        {
            return this.Domain == other.Domain && this.Property == other.Property;
        }

        /// <summary>
        /// LinkDemand requires the immediate caller to hold the SerializationFormatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", SERIALIZATION_VERSION);
            info.AddValue("domain", this.Domain);
            info.AddValue("property", this.Property);
        }

        protected SingleValueQuery(SerializationInfo info, StreamingContext context)
        {
            // Data with a version below 1 leaves Domain and Property null.
            if (info.GetInt32("version") >= 1)
            {
                this.Domain = info.GetString("domain");
                this.Property = info.GetString("property");
            }
        }
    }
}
