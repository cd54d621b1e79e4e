// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>Names and values with their GUIDs.</summary>
    public class NameGuidValueList : List<NameGuidValue>
    {
        /// <summary>The list as XML: one NameGuidValue element (ID, Name, Value) an item.</summary>
        public string GetSerialization()
        {
            System.Xml.Linq.XElement oRoot = new System.Xml.Linq.XElement("NameGuidValueList");
            foreach (NameGuidValue oItem in this)
            {
                oRoot.Add(new System.Xml.Linq.XElement("NameGuidValue", new System.Xml.Linq.XAttribute("ID", oItem.ID),
                    new System.Xml.Linq.XAttribute("Name", oItem.Name ?? string.Empty), new System.Xml.Linq.XAttribute("Value", oItem.Value ?? string.Empty)));
            }
            return oRoot.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        /// <summary>Replaces the items by those GetSerialization wrote.</summary>
        public void LoadSerialization(string XML)
        {
            Clear();
            foreach (System.Xml.Linq.XElement oItem in System.Xml.Linq.XElement.Parse(XML).Elements("NameGuidValue"))
            {
                Add(new NameGuidValue((Guid)oItem.Attribute("ID"), (string)oItem.Attribute("Name"), (string)oItem.Attribute("Value")));
            }
        }

    }
}
