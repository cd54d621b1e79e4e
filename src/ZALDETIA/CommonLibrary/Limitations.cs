// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A limitation of a window (size or answer rule).</summary>
    public class Limitations
    {

        public LimitationLevels LimitationLevel { get; set; }
        public string Message { get; set; }
        public bool IsHardStop { get; set; }
        public LimitationTypes LimitationType { get; set; }
        public AWindowset ReferenceToSource { get; set; }
        public List<Question> SourceWindowQuestions { get; set; }
        /// <summary>What the limitation comes from (a favourite, a part kit).</summary>
        public LimitationSources LimitationSource { get; set; }
    
        /// <summary>
        /// The limitations a line item stores (clsLineItem.Limitations): one child element of the
        /// root per limitation, with its Message and IsHardStop as attributes. Empty for no text.
        /// </summary>
        public static List<Limitations> LoadSerialization(string Serialization)
        {
            List<Limitations> oList = new List<Limitations>();
            if (string.IsNullOrEmpty(Serialization))
                return oList;
            System.Xml.XmlDocument oDoc = new System.Xml.XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.LoadXml(Serialization);
            foreach (System.Xml.XmlNode oNode in oDoc.DocumentElement.ChildNodes)
            {
                System.Xml.XmlElement oElement = oNode as System.Xml.XmlElement;
                if (oElement == null)
                    continue;
                oList.Add(new Limitations
                {
                    Message = oElement.GetAttribute("Message"),
                    IsHardStop = string.Equals(oElement.GetAttribute("IsHardStop"), "true", StringComparison.OrdinalIgnoreCase)
                });
            }
            return oList;
        }
}
}
