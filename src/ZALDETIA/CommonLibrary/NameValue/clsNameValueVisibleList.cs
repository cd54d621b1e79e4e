// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>Name-value pairs with visibility.</summary>
    public class clsNameValueVisibleList : List<clsNameValueVisible>
    {
        /// <summary>The list as XML: one Item with ValueD and OriginalValue for each entry.</summary>
        public string GetSerialization()
        {
            var oRoot = new System.Xml.Linq.XElement("NameValueVisibleList");
            foreach (clsNameValueVisible oItem in this)
            {
                oRoot.Add(new System.Xml.Linq.XElement("Item",
                    new System.Xml.Linq.XAttribute("ValueD", oItem.ValueD),
                    new System.Xml.Linq.XAttribute("OriginalValue", oItem.OriginalValue ?? string.Empty)));
            }
            return oRoot.ToString();
        }

        /// <summary>
        /// Serializes one list per line. A null list gives an empty string when NullAsEmpty is
        /// set, else null. A null array gives null.
        /// </summary>
        public static string[] GetSerialization(clsNameValueVisibleList[] Lists, bool NullAsEmpty)
        {
            if (Lists == null)
                return null;
            var asResult = new string[Lists.Length];
            for (int i = 0; i < Lists.Length; i++)
            {
                asResult[i] = Lists[i] != null ? Lists[i].GetSerialization() : (NullAsEmpty ? string.Empty : null);
            }
            return asResult;
        }

    }
}
