/*
 * Holds one A/B test assignment of a code, an action code, a group and a reason, set either by the
 * main constructor or by one of three deserializing constructors: custom binary through
 * SerializationReader, .NET ISerializable through SerializationInfo, or an XML element. Each
 * deserializing constructor loads the values first and sets _initialized afterwards, and the
 * binary and XML loaders throw if _initialized is already set. As a result, data can be loaded
 * only while an instance is being built. Equality and hashing both use all four values, so
 * instances read back from the same data compare equal.
 */
using ABTestLib;
using ZALDETIA.ParadigmPlus.WebCommon;
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace ZALDETIA.CommonLibrary.ABTesting
{
    [Serializable]
    public class ABTestCode : IWTSBinarySerialization, IEquatable<ABTestCode>, ISerializable
    {
        /// <summary>
        /// Written first in every binary serialization and checked on load, where any other value
        /// is rejected. Changing the written field order therefore needs a new value here.
        /// </summary>
        internal const short BINARY_SERIALIZATION_VERSION = 0;
        internal const short XML_SERIALIZATION_VERSION = 0;

        #region Private Fields
        /// <summary>
        /// Set last in each constructor. The loaders check it, so the public
        /// LoadBinarySerialization overloads throw when called on an instance that is already
        /// built.
        /// </summary>
        private readonly bool _initialized;
        #endregion Private Fields

        #region Constructor
        public ABTestCode(string code, string actionCode, ABTestGroup group, ABTestGroupReason reason)
        {
            Code = code;
            ActionCode = actionCode;
            Group = group;
            Reason = reason;
            _initialized = true;
        }
        #endregion Constructor

        #region Properties
        public string ActionCode { get; private set; }
        public string Code { get; private set; }
        public ABTestGroup Group { get; private set; }
        public ABTestGroupReason Reason { get; private set; }
        #endregion Properties

        #region IEquatable
        public static bool operator !=(ABTestCode a, ABTestCode b)
        {
            return !(a == b);
        }

        public static bool operator ==(ABTestCode a, ABTestCode b)
        {
            // Covers two references to the same instance and also two nulls, which both return
            // true.
            if (ReferenceEquals(a, b))
                return true;

            // The casts to object make these null tests plain reference checks instead of calls
            // back into this operator.
            if (((object)a == null) || ((object)b == null)) return false;

            return a.InternalEquals(b);
        }

        public bool Equals(ABTestCode other)
        {
            // Through the overloaded operator this is true only for a null reference. Unlike the
            // usual pattern, a null argument throws instead of returning false.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            return InternalEquals(other);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                // A null argument throws, but a non-null object of another type returns false
                // below.
                throw new ArgumentNullException("obj");
            }
            ABTestCode that = obj as ABTestCode;
            if (that == null)
            {
                return false;
            }
            return InternalEquals(that);
        }
        public override int GetHashCode()
        {
            // Joins the same four values that InternalEquals compares, with the enums as ints, so
            // equal instances get equal hashes. For example, Code "A", Group 1, Reason 2 and
            // ActionCode "B" hash the string "A::1::2::B". A null string adds nothing to the
            // concatenation.
            return (Code
                + "::"
                + ((int)Group)
                + "::"
                + ((int)Reason)
                + "::"
                + ActionCode).GetHashCode();
        }
        #endregion IEquatable

        #region Private Methods
        private bool InternalEquals(ABTestCode other)
        {
            // String == is an ordinal, case-sensitive comparison, and a null only matches null.
            return (Code == other.Code
                && Group == other.Group
                && Reason == other.Reason
                && ActionCode == other.ActionCode);
        }
        #endregion Private Methods

        #region Binary Serialization
        #region Constructors
        public ABTestCode(ZALDETIA.ParadigmPlus.WebCommon.SerializationReader reader)
        {
            // Loads before _initialized is set, so the check in the loader passes.
            LoadBinarySerialization(reader);
            _initialized = true;
        }
        public ABTestCode(byte[] data)
        {
            LoadBinarySerialization(data);
            _initialized = true;
        }
        #endregion Constructors

        #region Public Methods
        public byte[] GetBinarySerialization()
        {
            // Uses a fresh writer and passes false because no parent owns it.
            return GetBinarySerialization(new SerializationWriter(), false);
        }
        public byte[] GetBinarySerialization(SerializationWriter writer)
        {
            // Passes true because the caller owns the writer and may write more data around this
            // object.
            return GetBinarySerialization(writer, true);
        }
        public void LoadBinarySerialization(byte[] data)
        {
            LoadBinarySerialization(new SerializationReader(data), false);
        }
        public void LoadBinarySerialization(SerializationReader reader)
        {
            LoadBinarySerialization(reader, true);
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// <para>
        /// Writes a binary serialization of the node to the writer.
        /// </para>
        /// </summary>
        /// <param name="writer">
        /// <para>
        /// The SerializationWriter to which the object's data is to be written.
        /// </para>
        /// </param>
        /// <param name="CalledFromParent">
        /// <para>
        /// A boolean that indicates whether the caller was the object's parent.
        /// If called from the parent, then the writer is closed prior to 
        /// returning.
        /// </para>
        /// </param>
        protected virtual byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // This field order must match the read order in LoadBinarySerialization: version,
            // Code, ActionCode, Group, Reason.
            writer.WriteOptimized(BINARY_SERIALIZATION_VERSION);
            writer.WriteOptimized(Code);
            writer.WriteOptimized(ActionCode);
            // Enums are stored as their int values and cast back on load.
            writer.WriteOptimized((int)Group);
            writer.WriteOptimized((int)Reason);

            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        /// <summary>
        /// <para>
        /// Initializes the node from the binary serialization.
        /// </para>
        /// </summary>
        /// <param name="reader">
        /// <para>
        /// The SerializationReader from which the object's data is to be 
        /// read.
        /// </para>
        /// </param>
        /// <param name="CalledFromParent">
        /// <para>
        /// A boolean that indicates whether the caller was the object's parent. 
        /// If called from the parent, then the reader is closed prior to 
        /// returning.
        /// </para>
        /// </param>
        protected virtual void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            if (_initialized)
            {
                throw new System.Exception("Cannot load binary serialization into initialized ABTestCode");
            }

            // check the version of the class requested
            short version = reader.ReadOptimizedInt16();
            // Data written with any other version is rejected instead of being misread.
            if (version != BINARY_SERIALIZATION_VERSION)
            {
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            }

            Code = reader.ReadOptimizedString();
            ActionCode = reader.ReadOptimizedString();
            // The cast does not check that the int is a defined member of the enum.
            Group = (ABTestGroup)reader.ReadOptimizedInt32();
            Reason = (ABTestGroupReason)reader.ReadOptimizedInt32();

            // Only a reader that this class created from a byte array is closed. A reader supplied
            // by a caller stays open so the data that follows can still be read.
            if (!CalledFromParent)
            {
                reader.Close();
            }
        }
        #endregion Protected Methods

        #endregion Binary Serialization

        #region ISerializable Members
        public ABTestCode(SerializationInfo info, StreamingContext context)
        {
            Contract.Requires(info != null);

            // These keys must match the ones written in GetObjectData.
            Code = info.GetString("code");
            ActionCode = info.GetString("actioncode");
            Group = (ABTestGroup)info.GetValue("group", typeof(ABTestGroup));
            Reason = (ABTestGroupReason)info.GetValue("reason", typeof(ABTestGroupReason));

            _initialized = true;
        }
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("code", Code);
            info.AddValue("actioncode", ActionCode);
            // Group and Reason are stored as enum values and read back with GetValue using their
            // enum types.
            info.AddValue("group", Group);
            info.AddValue("reason", Reason);
        }
        #endregion ISerializable Members

        #region XML Serialization
        #region Constructors
        public ABTestCode(XmlNode node)
        {
            LoadSerialization(node);
            _initialized = true;
        }
        #endregion Constructors

        #region Public Methods
        public string GetSerialization()
        {
            var XMLString = new StringBuilder();
            // The declaration is omitted and the output is written as a fragment, so the result is
            // a single element that can be embedded in other XML.
            var settings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                ConformanceLevel = ConformanceLevel.Fragment
            };
            // Disposing the writer flushes its output into the StringBuilder before ToString reads
            // it.
            using (XmlWriter writer = XmlWriter.Create(XMLString, settings))
            {
                WriteSerialization(writer);
            }
            return XMLString.ToString();
        }

        public void WriteSerialization(XmlWriter writer)
        {
            Contract.Requires(writer != null);

            writer.WriteStartElement("ABTestCode");
            writer.WriteAttributeString("Code", Code);
            writer.WriteAttributeString("ActionCode", ActionCode);
            // Enums are written as integer strings, which LoadSerialization parses back with
            // int.Parse.
            writer.WriteAttributeString("Group", ((int)Group).ToString());
            writer.WriteAttributeString("Reason", ((int)Reason).ToString());
            writer.WriteEndElement();
        }
        #endregion Public Methods

        #region Protected Methods
        private void LoadSerialization(XmlNode rootNode)
        {
            // This loader is private and is only called from the XmlNode constructor, before
            // _initialized is set.
            if (_initialized)
            {
                throw new System.Exception("Cannot load xml serialization into initialized ABTestCode");
            }

            if (rootNode == null)
            {
                throw new ArgumentNullException("rootNode");
            }

            // The element name must be exactly "ABTestCode", the name WriteSerialization produces.
            if (rootNode.Name != "ABTestCode")
            {
                throw new ArgumentException(string.Format("Cannot load {0} from XML node named {1}.", GetType(), rootNode.Name));
            }

            // A missing attribute makes the indexer return null, so the .Value access throws. A
            // non-numeric Group or Reason makes int.Parse throw.
            Code = rootNode.Attributes["Code"].Value;
            ActionCode = rootNode.Attributes["ActionCode"].Value;
            Group = (ABTestGroup)int.Parse(rootNode.Attributes["Group"].Value);
            Reason = (ABTestGroupReason)int.Parse(rootNode.Attributes["Reason"].Value);
        }
        #endregion Protected Methods
        #endregion XML Serialization

    }
}
