// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary.Preferences;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>How preferences are looked up when attributes are shown.</summary>
    public partial class AttributeDisplayData
    {
        /// <summary>
        /// The preferences by name, split into the dimension preferences (header names that
        /// contain "Dimension") and the others; with Groups, only those of the groups given.
        /// </summary>
        public static void GetPreferenceLookupDictionary(clsPreferencesList Preferences, out IDictionary<string, clsPreferences> DimensionPreferences,
            out IDictionary<string, clsPreferences> NonDimensionPreferences, IEnumerable<string> Groups)
        {
            DimensionPreferences = new Dictionary<string, clsPreferences>(StringComparer.OrdinalIgnoreCase);
            NonDimensionPreferences = new Dictionary<string, clsPreferences>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> hsGroups = Groups == null ? null : new HashSet<string>(Groups, StringComparer.OrdinalIgnoreCase);
            foreach (clsPreferences oPreference in Preferences ?? new clsPreferencesList())
            {
                if (oPreference.Name == null || (hsGroups != null && !hsGroups.Contains(oPreference.GroupName ?? string.Empty)))
                {
                    continue;
                }
                bool bDimension = (oPreference.HeaderName ?? string.Empty).IndexOf("Dimension", StringComparison.OrdinalIgnoreCase) >= 0;
                (bDimension ? DimensionPreferences : NonDimensionPreferences)[oPreference.Name] = oPreference;
            }
        }
    }
}
