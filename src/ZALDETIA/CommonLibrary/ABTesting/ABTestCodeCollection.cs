using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using ABTestLib;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary.ABTesting
{
	/// <summary>
	/// Collection of various A-B codes associated with an order.
	/// </summary>
	[Serializable]
	public class ABTestCodeCollection : IWTSBinarySerialization, IReadOnlyDictionary<string, ABTestCode>
	{
		/// <summary>
		/// Both versions are instance fields rather than constants, yet every reader compares the
		/// stored value against them.
		/// </summary>
		internal UInt16 BINARY_SERIALIZATION_VERSION = 1;
		internal UInt16 XML_SERIALIZATION_VERSION = 1;

		#region Private Fields

		/// <summary>
		/// Index of test codes by their action code, used to provide fast tracking of the group of a test code
		/// when all that is known is the action.
		/// </summary>
		private Dictionary<string, ABTestGroup> _actionCodeIndex;
		/// <summary>
		/// Dictionary of test codes in the collection
		/// </summary>
		private Dictionary<string, ABTestCode> _codes;
		/// <summary>
		/// True if the collection has active codes marked as being in the control group.
		/// </summary>
		private bool _hasActiveControlCode;
		/// <summary>
		/// True if the collection has an active code marked as being in the treatment group.
		/// </summary>
		private bool _hasActiveTreatmentCode;

		#endregion

		public ABTestCodeCollection()
        {
            _codes = new Dictionary<string, ABTestCode>();
            _actionCodeIndex = new Dictionary<string, ABTestGroup>();
        }

		/// <summary>
		/// True if this collection has an 'active' ab test code in it.
		/// </summary>
		public bool HasActiveCode
		{
			get
			{
				return _hasActiveControlCode || _hasActiveTreatmentCode;
			}
		}

		/// <summary>
		/// Create a new ABTestCode object with the supplied parameters and adds it to this collection
		/// </summary>
		/// <param name="code">Identifier of the test code within the set</param>
		/// <param name="actionCode">The action code represented by the test code, as it will be written in
		/// Message Process tables</param>
		/// <param name="group">The test group which the test code controls.</param>
		/// <param name="reason">The reason why the test code was written.</param>
		public void AddTestCode(string code, string actionCode, ABTestGroup group, ABTestGroupReason reason)
		{
			AddTestCode(new ABTestCode(code, actionCode, group, reason));
		}

		/// <summary>
		/// Adds an ABTestCode to the collection, inserting its action code as well into the action code index
		/// </summary>
		/// <param name="code">The ABTestCode to add</param>
		public void AddTestCode(ABTestCode code)
		{
			// A duplicate test code is silently ignored, so the first code added under a key wins
			// and later ones never reach the index.
			if (_codes.ContainsKey(code.Code))
				return;

			// Only these reasons count as active; codes with any other reason are stored without
			// the one-treatment and no-mixing checks.
			if ((code.Reason == ABTestGroupReason.None) || (code.Reason == ABTestGroupReason.Alternate) || (code.Reason == ABTestGroupReason.Copy))
			{
				if (code.Group == ABTestGroup.Treatment)
				{
					// Worked case: after an active Control code, adding an active Treatment code
					// throws; several active Control codes are allowed, but only one active
					// Treatment code.
					if (_hasActiveTreatmentCode)
						throw new ArgumentException("Collection may contain only one code with a treatment group");

					if (_hasActiveControlCode)
						throw new ArgumentException("Collection may not contain contain both active control codes and active treatment codes.");

					_hasActiveTreatmentCode = true;
				}
				else if (code.Group == ABTestGroup.Control)
				{
					if (_hasActiveTreatmentCode)
						throw new ArgumentException("Collection may not contain contain both active control codes and active treatment codes.");

					_hasActiveControlCode = true;
				}
			}

			// The code is stored only after every check passes, so a rejected code leaves both the
			// dictionary and the index unchanged.
			_codes.Add(code.Code, code);
			UpdateIndex(code);
		}

		/// <summary>
		/// Clears all items from the collection and index
		/// </summary>
		public void Clear()
		{
			_codes.Clear();
			_actionCodeIndex.Clear();
			_hasActiveControlCode = false;
			_hasActiveTreatmentCode = false;
		}

		public ABTestCodeCollection Clone()
		{
			ABTestCodeCollection codes = new ABTestCodeCollection();

			foreach (ABTestCode code in _codes.Values)
			{
				// The code objects are reused rather than rebuilt, so the clone shares ABTestCode
				// instances with this collection.
				codes.AddTestCode(code);
			}

			return codes;
		}

		public ABTestCodeCollection CloneForAlternate()
		{
			ABTestCodeCollection codes = new ABTestCodeCollection();

			foreach (ABTestCode code in _codes.Values)
			{
				if (code.Reason == ABTestGroupReason.None)
				{
					// Only None codes are re-tagged; codes that already carry another reason are
					// kept as they are.
					codes.AddTestCode(new ABTestCode(code.Code, code.ActionCode, code.Group, ABTestGroupReason.Alternate));
				}
				else
				{
					codes.AddTestCode(code);
				}
			}

			return codes;
		}

		public ABTestCodeCollection CloneForCopy()
		{
			ABTestCodeCollection codes = new ABTestCodeCollection();

			foreach (ABTestCode code in _codes.Values)
			{
				if (code.Reason == ABTestGroupReason.None)
				{
					codes.AddTestCode(new ABTestCode(code.Code, code.ActionCode, code.Group, ABTestGroupReason.Copy));
				}
				else
				{
					codes.AddTestCode(code);
				}
			}

			return codes;
		}

		public string GetActionCode(string testCode)
		{
			ABTestCode code;
			// An unknown code returns an empty string, not null, so callers cannot tell it apart
			// from a code whose action code is empty.
			if (!_codes.TryGetValue(testCode, out code))
				return string.Empty;

			return code.ActionCode;
		}

		public ABTestGroup? GetTestCodeGroup(string testCode)
		{
			ABTestCode code;
			if (_codes.TryGetValue(testCode, out code))
				return code.Group;

			return null;
		}

		/// <summary>
		/// Gets the ABTestGroup that is associated with the specified action code.
		/// </summary>
		/// <param name="actionCode">Action code to get the group of</param>
		/// <returns>ABTestGroup that the action code was a part of; or null if the collection
		/// does not know about the specified action code.</returns>
		public ABTestGroup? GetTestCodeGroupForActionCode(string actionCode)
		{
			ABTestGroup group;
			if (_actionCodeIndex.TryGetValue(actionCode, out group))
				return group;

			return null;
		}

		public bool HasTestCode(string testCode)
		{
			return _codes.ContainsKey(testCode);
		}

		public bool IsInControlGroup(string testCode)
		{
			ABTestCode code;
			if (!_codes.TryGetValue(testCode, out code))
				return false;

			return code.Group == ABTestGroup.Control;
		}

		public bool IsInTreatmentGroup(string testCode)
		{
			ABTestCode code;
			if (!_codes.TryGetValue(testCode, out code))
				return false;

			return code.Group == ABTestGroup.Treatment;
		}

		/// <summary>
		/// Merges a second collection's codes into this collection for any codes not 
		/// already defined.
		/// </summary>
		/// <param name="other">Collection to merge into this collection</param>
		public void Merge(ABTestCodeCollection other)
		{
			foreach (ABTestCode code in other)
			{
				// The key is checked first so that duplicates are skipped; an active-group
				// conflict in the other collection still throws partway through, leaving earlier
				// codes merged.
				if (!_codes.ContainsKey(code.Code))
				{
					AddTestCode(code);
				}
			}
		}

		public void Merge(byte[] data)
		{
			// Loading into a populated collection adds to it, and AddTestCode skips codes already
			// present, which is what makes this act as a merge.
			LoadBinarySerialization(new SerializationReader(data), false);
		}

		/// <summary>
		/// Updates the action code -> ABTestGroup index.  Action codes
		/// in Control or Treatment will always be stored in the index rather
		/// than None.  Additionally, no code will overwrite a Treatment code
		/// in the index.
		/// </summary>
		/// <param name="code">ABTestCode to add to the index</param>
		private void UpdateIndex(ABTestCode code)
		{
			ABTestGroup oldGroup;
			// Several test codes can share one action code; precedence is Treatment over Control
			// over None, whatever order they arrive in.
			if (_actionCodeIndex.TryGetValue(code.ActionCode, out oldGroup))
			{
				//Don't change an action code's group from treatment
				//in the index
				if (oldGroup == ABTestGroup.Treatment)
					return;

				//Don't change an action code from the Control group back
				//to the None group in the index
				if (oldGroup == ABTestGroup.Control && code.Group == ABTestGroup.None)
					return;
			}

			// A new action code, or an upgrade such as None to Control, overwrites the stored
			// group.
			_actionCodeIndex[code.ActionCode] = code.Group;
		}

		#region IReadOnlyDictionary<string, ABTestCode> members

		public int Count
		{
			get
			{
				return _codes.Count;
			}
		}

		public IEnumerable<string> Keys
		{
			get
			{
				return _codes.Keys;
			}
		}

		public IEnumerable<ABTestCode> Values
		{
			get
			{
				return _codes.Values;
			}
		}

		public ABTestCode this[string key]
		{
			get
			{
				return _codes[key];
			}
		}

		public bool ContainsKey(string key)
		{
			return _codes.ContainsKey(key);
		}

		public IEnumerator<ABTestCode> GetEnumerator()
		{
			return _codes.Values.GetEnumerator();
		}

		public bool TryGetValue(string key, out ABTestCode value)
		{
			return _codes.TryGetValue(key, out value);
		}

		#endregion

		#region IEnumerable<KeyValuePair<TKey, TValue> members

		IEnumerator<KeyValuePair<string, ABTestCode>> IEnumerable<KeyValuePair<string, ABTestCode>>.GetEnumerator()
		{
			// Explicit implementations let the public GetEnumerator yield plain values while the
			// dictionary interface still yields key/value pairs.
			return _codes.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		#region IWTSBinarySerialization Members

		public ABTestCodeCollection(byte[] data)
			: this()
		{
			LoadBinarySerialization(data);
		}

		public ABTestCodeCollection(SerializationReader reader)
			: this()
		{
			LoadBinarySerialization(reader);
		}

		/// <summary>
		/// Serializes the object into a byte array
		/// </summary>
		/// <returns>Byte array containing serialized data</returns>
		public virtual byte[] GetBinarySerialization()
		{
			return GetBinarySerialization(new SerializationWriter(), false);
		}

		/// <summary>
		/// Serialize this object
		/// </summary>
		/// <param name="writer">The serialization writer to write this object's values to</param>
		/// <returns>The byte array that is contained in the serialization writer</returns>
		public virtual byte[] GetBinarySerialization(SerializationWriter writer)
		{
			return GetBinarySerialization(writer, true);
		}

		/// <summary>
		/// "Loads" serialized data into an object
		/// </summary>
		/// <param name="data">The data that was serialized</param>
		public virtual void LoadBinarySerialization(byte[] data)
		{
			LoadBinarySerialization(new SerializationReader(data), false);
		}

		public virtual void LoadBinarySerialization(SerializationReader reader)
		{
			LoadBinarySerialization(reader, true);
		}

		/// <summary>
		/// Creates a byte array of serialized data
		/// </summary>
		/// <returns>Serialized data</returns>
		protected virtual byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			writer.WriteOptimized(BINARY_SERIALIZATION_VERSION);

			writer.WriteOptimized(this._codes.Count);
			foreach (var code in this._codes)
			{
				// Each code writes itself inline; on load the codes are re-added in stored order,
				// so the add rules are checked again.
				code.Value.GetBinarySerialization(writer);
			}

			return SerializationWriter.ReturnData(writer, CalledFromParent);
		}

		/// <summary>
		/// "Loads" serialized data into an object
		/// </summary>
		/// <param name="reader">The serialized data reader</param>
		protected virtual void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			// The version is read as UInt16, matching the unsigned value written above, so the
			// writer's and reader's types must change together.
			if (reader.ReadOptimizedUInt16() != BINARY_SERIALIZATION_VERSION)
				throw new Exception(SerializationReader.GetVersionMismatchMessage());

			int count = reader.ReadOptimizedInt32();
			for (int i = 0; i < count; i++)
			{
                AddTestCode(new ABTestCode(reader));
			}

			if (!CalledFromParent)
				reader.Close();
		}

		#endregion

		#region Runtime Serialization Members

		/// <summary>
		/// Deserializes a set of A/B code information that has been serialized through .NET remoting
		/// </summary>
		/// <param name="info">SerializationInfo containing serialized data</param>
		/// <param name="context">Source stream of context data</param>
		public ABTestCodeCollection(SerializationInfo info, StreamingContext context) : this()
		{
			if (info.GetUInt16("version") != BINARY_SERIALIZATION_VERSION)
			{
				throw new Exception(SerializationReader.GetVersionMismatchMessage());
			}

            // The stored codes are re-added one by one so the action code index and the
            // active-group flags are rebuilt along with the dictionary.
            var codes = info.GetValue("codes", typeof(Dictionary<string, ABTestCode>)) as Dictionary<string, ABTestCode>;
            if (codes != null)
            {
                codes.OnDeserialization(this);
                foreach (ABTestCode code in codes.Values)
                    AddTestCode(code);
            }
		}

		/// <summary>
		/// Serializes the class for .NET remoting
		/// </summary>
		/// <param name="info">SerializationInfo to serialize data to</param>
		/// <param name="context">Destination stream for serialization data</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("version", BINARY_SERIALIZATION_VERSION);
			info.AddValue("codes", this._codes, typeof(Dictionary<string, ABTestCode>));
		}

		#endregion

		#region IXMLSerializable

		public ABTestCodeCollection(XmlNode rootNode)
			: this()
		{
			LoadSerialization(rootNode);
		}

		public string GetSerialization()
		{
			var sb = new StringBuilder();
			// Fragment conformance without a declaration lets the output be embedded inside a
			// larger XML document.
			using (var xmlWriter = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
			{
				WriteSerialization(xmlWriter);
			}
			return sb.ToString();
		}

		public void LoadSerialization(XmlNode rootNode)
		{
			if (rootNode == null)
				throw new ArgumentNullException("rootNode");

			if (rootNode.Name != "ABTestCodes")
				throw new ArgumentException(string.Format("Cannot load {0} from XML node named {1}.", this.GetType(), rootNode.Name));

			if (rootNode.Attributes["version"] != null)
			{
				// The version is parsed but never compared, so a non-numeric value throws while
				// any numeric version is accepted.
				ushort version = UInt16.Parse(rootNode.Attributes["version"].Value);
			}

			// Every child node, including whitespace or comment nodes, is passed to the ABTestCode
			// constructor.
			foreach (XmlNode childNode in rootNode.ChildNodes)
			{
				AddTestCode(new ABTestCode(childNode));
			}
		}

		public void WriteSerialization(XmlWriter writer)
		{
			writer.WriteStartElement("ABTestCodes");
			writer.WriteAttributeString("version", XML_SERIALIZATION_VERSION.ToString());

			foreach (var code in _codes)
			{
				code.Value.WriteSerialization(writer);
			}

			writer.WriteEndElement();
		}

		#endregion
	}
}
