// Missing type, written from its callers in the WPF configurator controls (part 016).
using System;
using System.Collections.Generic;
using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>The messages of a product-kit update, read from their serialized form (one child element of the root per message).</summary>
    public class PKConversionErrorList : List<PKConversionErrors>
    {
        public void LoadSerialization(string Serialization)
        {
            if (string.IsNullOrEmpty(Serialization))
                return;
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.LoadXml(Serialization);
            foreach (XmlNode oNode in oDoc.DocumentElement.ChildNodes)
            {
                XmlElement oElement = oNode as XmlElement;
                if (oElement == null)
                    continue;
                PKConversionErrorsType eType;
                Enum.TryParse(oElement.GetAttribute("PKConversionError"), true, out eType);
                Add(new PKConversionErrors { PKConversionError = eType, ErrorMessage = oElement.GetAttribute("ErrorMessage") });
            }
        }
    }
}
