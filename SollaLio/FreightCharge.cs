/*
 * Builds freight-charge settings from an optional XML file named CustomFreightCharge.xml in the
 * application's folder. The FreightCharge constructor creates two empty lists and then fills them
 * from the file if it exists. One list holds per-zone charge entries and the other holds
 * non-standard shipping zones. Elements missing from an entry leave that entry's constructor
 * defaults in place. Each zone's DisplayName is computed once, after all its fields are read.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;
using ZALDETIA.ApplicationObject;

namespace SollaLio
{
    public class FreightCharge
    {
        #region

        public FreightCharge(clsApplicationObject appObject)
        {
            // Both lists are created before the file check, so when the file is absent callers get
            // empty lists rather than null.
            CustomFreightCharges = new List<CustomFreightCharge>();
            NonStandardShippingZones = new List<NonStandardShippingZone>();
            string strFilePath = Path.Combine(appObject.AppPath, "CustomFreightCharge.xml");
            if (File.Exists(strFilePath))
            {
                LoadCustomFrieghtChargeConfigSetting(strFilePath); 
            }
        }

        private void LoadCustomFrieghtChargeConfigSetting(string configPath)
        {
            var doc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the file are not fetched
            // during Load.
            doc.XmlResolver = null;
            doc.Load(configPath);
            var node = doc.SelectSingleNode("CustomFreightCharge/FreightCharges");
            if (node != null)
            {
                // Every child node becomes one entry, even if it has none of the expected
                // elements.
                foreach (XmlNode child in node.ChildNodes)
                {
                    var freightCharge = new CustomFreightCharge();
                    var tmp = child.SelectSingleNode("ShippingZoneID");
                    if (tmp != null)
                    {
                        // The Guid constructor throws FormatException on malformed text. The
                        // exception escapes the FreightCharge constructor, so no partial object is
                        // returned.
                        freightCharge.ShippingZoneID = new Guid(tmp.InnerText);
                    }

                    tmp = child.SelectSingleNode("ShippingName");
                    if (tmp != null)
                    {
                        freightCharge.ShippingName = tmp.InnerText;
                    }

                    tmp = child.SelectSingleNode("Multiplier");
                    if (tmp != null)
                    {
                        // Invariant culture means "1.5" parses as one and a half on any machine
                        // locale. Text that is not a number throws.
                        freightCharge.Multiplier = Convert.ToDouble(tmp.InnerText, CultureInfo.InvariantCulture);
                    }

                    tmp = child.SelectSingleNode("MinFreightAmount");
                    if (tmp != null)
                    {
                        freightCharge.MinFreightAmount = Convert.ToDouble(tmp.InnerText, CultureInfo.InvariantCulture);
                    }

                    this.CustomFreightCharges.Add(freightCharge);
                }
            }

            node = doc.SelectSingleNode("CustomFreightCharge/NonStandardShippingZones");
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    NonStandardShippingZone zone = new NonStandardShippingZone();
                    var tmp = child.SelectSingleNode("ZoneCode");
                    if (tmp != null)
                    {
                        zone.ZoneCode = tmp.InnerText;
                    }

                    tmp = child.SelectSingleNode("ProvinceCode");
                    if (tmp != null)
                    {
                        zone.ProvinceCode = tmp.InnerText;
                    }

                    tmp = child.SelectSingleNode("CountryCode");
                    if (tmp != null)
                    {
                        zone.CountryCode = tmp.InnerText;
                    }

                    tmp = child.SelectSingleNode("ZoneLocation");
                    if (tmp != null)
                    {
                        zone.ZoneLocation = tmp.InnerText;
                    }

                    // This must run after all four fields are set, because DisplayName is a stored
                    // copy and is not recomputed on later changes.
                    zone.UpdateDisplayName();

                    this.NonStandardShippingZones.Add(zone);
                }
            }
        }
        #endregion

        #region Properties

        public List<CustomFreightCharge> CustomFreightCharges { get; set; }

        public List<NonStandardShippingZone> NonStandardShippingZones { get; set; }
        #endregion
    }

    public class CustomFreightCharge
    {
        #region

        /// <summary>
        /// Elements absent from the XML leave these values: zero multiplier, zero minimum, empty
        /// Guid and empty name.
        /// </summary>
        public CustomFreightCharge()
        {
            MinFreightAmount = 0.0;
            Multiplier = 0.0;
            ShippingZoneID = Guid.Empty;
            ShippingName = string.Empty;
        }

        public Guid ShippingZoneID { get; set; }

        public string ShippingName { get; set; }

        public double Multiplier { get; set; }

        public double MinFreightAmount { get; set; }

        #endregion
    }

    public class NonStandardShippingZone
    {
        #region

        public NonStandardShippingZone()
        {
            ZoneLocation = string.Empty;
            ZoneCode = string.Empty;
            ProvinceCode = string.Empty;
            CountryCode = string.Empty;
            DisplayName = string.Empty;
        }

        /// <summary>
        /// For example, ZoneCode "Z1" with ZoneLocation "North" gives "Z1-North". An empty or null
        /// location gives just "Z1".
        /// </summary>
        public void UpdateDisplayName()
        {
            DisplayName = ZoneCode;
            if (!string.IsNullOrEmpty(ZoneLocation))
            {
                DisplayName = DisplayName + "-" + ZoneLocation;
            }
        }

        public string ZoneCode { get; set; }

        public string ProvinceCode { get; set; }

        public string CountryCode { get; set; }

        public string ZoneLocation { get; set; }

        public string DisplayName { get; set; }
        #endregion
    }
}
