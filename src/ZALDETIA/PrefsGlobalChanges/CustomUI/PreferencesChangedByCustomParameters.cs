using System.Windows.Forms;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.PrefsGlobalChanges.CustomUI
{
    /// <summary>What the preferences screen hands the modules of its custom region.</summary>
    public class PreferencesChangedByCustomParameters
    {
        public clsQuotation Quote { get; set; }

        public clsPreferencesList Preferences { get; set; }

        public TabControl PrefTabControl { get; set; }
    }
}
