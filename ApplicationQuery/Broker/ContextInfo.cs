using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ApplicationQuery.Broker
{
    /// <summary>
    ///     Represents a domain together with its chain of parent domains.
    ///     This is to better handle the fields with keys nested several children deep in the context tree.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{GetDebuggerDisplay()}")]
    public class ContextInfo : ISerializable, IEquatable<ContextInfo>
    {
        private const int SERIALIZATION_VERSION = 1;

        public ContextInfo(ContextInfo parent, string domain)
        {
            Parent = parent;
            Domain = domain;
        }

        /// <summary>
        /// Only other's Domain is copied. Its parent chain is replaced by parent.
        /// </summary>
        public ContextInfo(ContextInfo parent, ContextInfo other)
        {
            Parent = parent;
            Domain = other.Domain;
        }

        /// <summary>
        /// Creates a root: Parent stays null, so the key is the domain alone.
        /// </summary>
        public ContextInfo(string domain)
        {
            Domain = domain;
        }

        /// <summary>
        ///     Domain for this ContextInfo object.
        /// </summary>
        public string Domain { get; private set; }

        /// <summary>
        ///     Parent ContextInfo relative to this ContextInfo object. Is null if this
        ///     ContextInfo object is root.
        /// </summary>
        public ContextInfo Parent { get; private set; }

        /// <summary>
        ///     Generates and returns the key (the chain of domains) for this ContextInfo object.
        /// </summary>
        /// <returns></returns>
        public string GetKey()
        {
            // Keys join the chain from the root down, e.g. root "A" with child "B" gives "A::B".
            // The debugger shows the same chain as "A.B".
            if (Parent == null)
            {
                return string.Format("{0}", Domain);
            }
            else
            {
                return Parent.GetKey() + "::" + Domain;
            }
        }

        [DebuggerHidden]
        private string GetDebuggerDisplay()
        {
            return (Parent == null ? "" : Parent.GetDebuggerDisplay() + ".") + Domain;
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the version and Domain are written. Parent is not serialized, so a deserialized
            // instance is a root.
            info.AddValue("version", SERIALIZATION_VERSION);
            info.AddValue("domain", Domain);
        }

        protected ContextInfo(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("version");
            // A version below 1 leaves Domain unset.
            if (version >= 1)
            {
                Domain = info.GetString("domain");
            }
        }

        public static bool operator !=(ContextInfo a, ContextInfo b)
        {
            return !(a == b);
        }

        public static bool operator ==(ContextInfo a, ContextInfo b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.InternalEquals(b);
        }

        public bool Equals(ContextInfo other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            return InternalEquals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }
            // Comparing to a non-null object of another type is not equal.
            var info = obj as ContextInfo;
            if (ReferenceEquals(info, null))
            {
                return false;
            }

            return InternalEquals(info);
        }

        /// <summary>
        /// Hashes the Domain only, consistent with equality.
        /// </summary>
        public override int GetHashCode()
        {
            return string.Format("{0}", Domain).GetHashCode();
        }

        /// <summary>
        /// Equality compares Domain only and ignores Parent, so "A::B" and "C::B" are equal.
        /// </summary>
        private bool InternalEquals(ContextInfo other)
        {
            return Domain == other.Domain;
        }
    }
}
