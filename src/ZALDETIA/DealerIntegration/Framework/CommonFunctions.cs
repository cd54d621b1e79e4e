/*
 * Builds XML text into a StringBuilder and writes single elements only when their value is worth
 * keeping. CreateWriter sets up an indented writer with no declaration. The WriteElement overloads
 * funnel into the list version, which drops empty values unless asked to keep them and drops
 * values listed as defaults.
 */
using System.Xml;
using System.Text;
using System.Collections.Generic;

namespace ZALDETIA.DealerIntegration.Framework
{
	public class CommonFunctions
	{
		public static XmlWriter CreateWriter(StringBuilder strBuilder)
		{
			XmlWriter writer = null;

			//format the document to output.
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// Auto conformance lets callers write a fragment, such as one wrapper element, without
			// a full document.
			settings.OmitXmlDeclaration = true;
			settings.ConformanceLevel = ConformanceLevel.Auto;

			writer = XmlWriter.Create(strBuilder, settings);
			return writer;
		}

		public static void WriteElement(XmlWriter writer, string localName, string value, bool serializeEmptyFields)
		{
			WriteElement(writer, localName, value, serializeEmptyFields, "");
		}
		public static void WriteElement(XmlWriter writer, string localName, string value, bool serializeEmptyFields, string defaultValueToSkip)
		{
			List<string> defaultValuesToSkip = new List<string>();
			defaultValuesToSkip.Add(defaultValueToSkip);
			WriteElement(writer, localName, value, serializeEmptyFields, defaultValuesToSkip);
		}
		public static void WriteElement(XmlWriter writer, string localName, string value, bool serializeEmptyFields, List<string> defaultValuesToSkip)
		{
			// Reads as (empty AND serializeEmptyFields) OR (non-empty AND not a default). For
			// example, with value "0" and skip list ["0"], nothing is written.
			if (string.IsNullOrEmpty(value) & serializeEmptyFields || (!string.IsNullOrEmpty(value) && !defaultValuesToSkip.Contains(value)))
			{
				writer.WriteElementString(localName, value);
			}
		}
	}
}
