/*
 * Holds one installation charge, with its dealer and customer prices, charge type and tax
 * selection, and moves it to and from XML. The list methods wrap the charges in an
 * InstallationCharges element on write, and on read they take each element child of a container
 * node. Prices are parsed and written with the invariant culture. Unlike the line-item options,
 * bad or missing values here silently leave the property at 0 instead of throwing.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

namespace ZALDETIA.DealerIntegration.Framework
{
	public class StandardInstallationCharge
	{
		private const string ZERO = "0";
		public string Name { get; set; }
		public double TotalDealerPrice { get; set; }
		public double DealerExtendedPrice { get; set; }
		public double TotalCustomerPrice { get; set; }
		public double CustomerExtendedPrice { get; set; }
		public int CustomerChargeType { get; set; }
		public int DealerTaxSelection { get; set; }

		public StandardInstallationCharge()
		{
		}

		/// <summary>
		/// TryParse is used throughout, so unparsable text leaves the property at its default 0
		/// rather than failing the whole load.
		/// </summary>
		public StandardInstallationCharge(XmlNode node)
		{
			IFormatProvider formatProvider = CultureInfo.InvariantCulture;

			XmlNode tempNode = node.SelectSingleNode("Name");
			if (tempNode != null)
			{
				Name = tempNode.InnerText;
			}

			tempNode = node.SelectSingleNode("TotalDealerPrice");
			double tempDouble;
			// Currency style allows thousands separators, a decimal point, a sign, parentheses and
			// the invariant currency symbol. For example, "1,234.50" parses to 1234.5 and "(12.5)"
			// parses to -12.5.
			if (tempNode != null && Double.TryParse(tempNode.InnerText, NumberStyles.Currency, formatProvider, out tempDouble))
			{
				TotalDealerPrice = tempDouble;
			}

			tempNode = node.SelectSingleNode("DealerExtendedPrice");
			if (tempNode != null && Double.TryParse(tempNode.InnerText, NumberStyles.Currency, formatProvider, out tempDouble))
			{
				DealerExtendedPrice = tempDouble;
			}

			tempNode = node.SelectSingleNode("TotalCustomerPrice");
			if (tempNode != null && Double.TryParse(tempNode.InnerText, NumberStyles.Currency, formatProvider, out tempDouble))
			{
				TotalCustomerPrice = tempDouble;
			}

			tempNode = node.SelectSingleNode("CustomerExtendedPrice");
			if (tempNode != null && Double.TryParse(tempNode.InnerText, NumberStyles.Currency, formatProvider, out tempDouble))
			{
				CustomerExtendedPrice = tempDouble;
			}

			tempNode = node.SelectSingleNode("CustomerChargeType");
			Int32 tempInteger32;
			// This parse uses no format provider, so it follows the current culture.
			if (tempNode != null && Int32.TryParse(tempNode.InnerText, out tempInteger32))
			{
				CustomerChargeType = tempInteger32;
			}

			tempNode = node.SelectSingleNode("DealerTaxSelection");
			if (tempNode != null && Int32.TryParse(tempNode.InnerText, out tempInteger32))
			{
				DealerTaxSelection = tempInteger32;
			}

		}

		public static void GetSerialization(XmlWriter oWriter, List<StandardInstallationCharge> InstallationCharges)
		{
			oWriter.WriteStartElement("InstallationCharges");
			foreach (StandardInstallationCharge InstallationCharge in InstallationCharges)
			{
				InstallationCharge.GetSerialization(oWriter);
			}
			oWriter.WriteEndElement();
		}

		/// <summary>
		/// The four prices are omitted when they format as "0". CustomerChargeType and
		/// DealerTaxSelection are always written, even when they are 0, because no skip value is
		/// given for them.
		/// </summary>
		public void GetSerialization(XmlWriter oWriter)
		{
			IFormatProvider formatProvider = CultureInfo.InvariantCulture;
			bool useEmptyField = false;

			oWriter.WriteStartElement("InstallationCharge");

			CommonFunctions.WriteElement(oWriter, "Name", Name, useEmptyField);
			CommonFunctions.WriteElement(oWriter, "TotalDealerPrice", TotalDealerPrice.ToString(formatProvider), useEmptyField, ZERO);
			CommonFunctions.WriteElement(oWriter, "DealerExtendedPrice", DealerExtendedPrice.ToString(formatProvider), useEmptyField, ZERO);
			CommonFunctions.WriteElement(oWriter, "TotalCustomerPrice", TotalCustomerPrice.ToString(formatProvider), useEmptyField, ZERO);
			CommonFunctions.WriteElement(oWriter, "CustomerExtendedPrice", CustomerExtendedPrice.ToString(formatProvider), useEmptyField, ZERO);
			CommonFunctions.WriteElement(oWriter, "CustomerChargeType", CustomerChargeType.ToString(), useEmptyField);
			CommonFunctions.WriteElement(oWriter, "DealerTaxSelection", DealerTaxSelection.ToString(), useEmptyField);

			oWriter.WriteEndElement();
		}

		/// <summary>
		/// Appends to the given list. Only element children are read, each one as a single charge.
		/// </summary>
		public static void LoadListSerialization(System.Xml.XmlNode node, List<StandardInstallationCharge> InstallationCharges)
		{
			foreach (XmlNode cdNode in node.ChildNodes)
			{
				if (cdNode.NodeType == XmlNodeType.Element)
				{
					InstallationCharges.Add(new StandardInstallationCharge(cdNode));
				}
			}
		}
	}
}
