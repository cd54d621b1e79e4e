// Missing type written from its callers (a line's extra fields, read by parts 022, 035 and 041:
// cast to ArrayList and looked up by name).
using System;
using System.Collections;

namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>
    /// Named text values (the extra fields of a line). The string index finds one by name in any
    /// letter case; null when there is none.
    /// </summary>
    public class clsNameValueList : ArrayList
    {
        public clsNameValue this[string Name]
        {
            get
            {
                foreach (clsNameValue item in this)
                {
                    if (string.Equals(item.Name, Name, StringComparison.OrdinalIgnoreCase))
                    {
                        return item;
                    }
                }
                return null;
            }
        }
    }
}
