/*
 * Dictionary of AB test definitions keyed by Code, with an Add overload that takes the key from
 * the definition. As XML it is an abtestdefinitions root wrapping one abtestdefinition element per
 * entry. As binary it is a format version, then a count, then each definition's own byte array.
 * Enumerating it yields the dictionary's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ZALDETIA.CommonLibrary.ABTesting
{
	[Serializable]
	public class ABTestDefinitionCollection : AWTSBinarySerializationDictionary<string, ABTestDefinition>, IEnumerable<ABTestDefinition>
	{
		#region Public Methods

		public void Add(ABTestDefinition definition)
		{
			Add(definition.Code, definition);
		}

		#endregion

		#region String Serialization

		public static ABTestDefinitionCollection LoadSerialization(string serialization)
		{
			ABTestDefinitionCollection result = new ABTestDefinitionCollection();

			var element = XElement.Parse(serialization);

			// Any other root name yields an empty collection, not an error; Descendants finds
			// abtestdefinition elements at any depth, and the elements are not validated.
			if (element.Name == "abtestdefinitions")
			{
				foreach (var xmlTestDefinition in element.Descendants("abtestdefinition"))
				{
					result.Add(new ABTestDefinition(xmlTestDefinition));
				}
			}

			return result;
		}

		public string GetSerialization()
		{
			return (new XElement("abtestdefinitions", Values.Select(e => e.GetElement()))).ToString();
		}

		#endregion

		#region Byte Serialization

		public static ABTestDefinitionCollection LoadSerialization(byte[] value)
		{
			ABTestDefinitionCollection collection = new ABTestDefinitionCollection();
			collection.LoadBinarySerialization(value);
			return collection;
		}

		protected override short BinarySerializeVersion
		{
			get { return 1; }
		}

		protected override Type ChildObjectType
		{
			get { return typeof(ABTestDefinition); }
		}

		protected override byte[] GetBinarySerialization(ZALDETIA.ParadigmPlus.WebCommon.SerializationWriter writer, bool CalledFromParent)
		{
			// LoadBinarySerialization reads this layout back: the version, the count, then one
			// nested byte array per definition.
			writer.WriteOptimized(BinarySerializeVersion);

			writer.WriteOptimized(Count);
			foreach (var containedObject in Values)
			{
				writer.WriteTypedArray(containedObject.GetBinarySerialization());
			}

			return ZALDETIA.ParadigmPlus.WebCommon.SerializationWriter.ReturnData(writer, CalledFromParent);
		}

		protected override void LoadBinarySerialization(ZALDETIA.ParadigmPlus.WebCommon.SerializationReader reader, bool CalledFromParent)
		{
			Int16 lookahead = reader.ReadOptimizedInt16();

			// Any version other than 1 throws a plain Exception.
			if (lookahead != BinarySerializeVersion)
				throw new Exception(ZALDETIA.ParadigmPlus.WebCommon.SerializationReader.GetVersionMismatchMessage());

			int listCount = reader.ReadOptimizedInt32();
			for (int i = 0; i < listCount; ++i)
			{
				// Each definition is loaded from its own byte array through the parameterless
				// constructor.
				ABTestDefinition test = new ABTestDefinition();
				test.LoadBinarySerialization(reader.ReadByteArray());
				Add(test);
			}

			// The reader is closed only on a top-level load; when a parent passes its reader in,
			// it stays open for the parent's remaining fields.
			if (!CalledFromParent)
				reader.Close();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator<ABTestDefinition> IEnumerable<ABTestDefinition>.GetEnumerator()
		{
			foreach (var definition in Values)
			{
				yield return definition;
			}
		}

		#endregion
	}
}
