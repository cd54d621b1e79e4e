// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary.Preferences
{
    /// <summary>User preferences.</summary>
    [Serializable]
    public class clsPreferencesList : List<clsPreferences>
    {
        /// <summary>
        /// The preferences of the groups named (upper case); all of them when Groups is null.
        /// </summary>
        public clsPreferencesList FilterMe(List<string> Groups)
        {
            clsPreferencesList oList = new clsPreferencesList();
            foreach (clsPreferences oPref in this)
            {
                if (Groups == null || (oPref.GroupName != null && Groups.Contains(oPref.GroupName.ToUpper())))
                {
                    oList.Add(oPref);
                }
            }
            return oList;
        }

        /// <summary>The preferences under the header.</summary>
        public clsPreferencesList GetByHeaderName(string HeaderName)
        {
            clsPreferencesList oList = new clsPreferencesList();
            oList.AddRange(FindAll(p => string.Equals(p.HeaderName, HeaderName, StringComparison.OrdinalIgnoreCase)));
            return oList;
        }

        /// <summary>
        /// The preferences of the brands given (and, with IncludeAllBrands, those for every brand:
        /// BrandID 0).
        /// </summary>
        public clsPreferencesList GetByBrandID(IEnumerable<int> BrandIDs, bool IncludeAllBrands)
        {
            HashSet<int> hsBrands = new HashSet<int>(BrandIDs ?? new int[0]);
            clsPreferencesList oList = new clsPreferencesList();
            oList.AddRange(FindAll(p => hsBrands.Contains(p.BrandID) || (IncludeAllBrands && p.BrandID == 0)));
            return oList;
        }
    }
}
