// Missing type of the data layers (parts 014 and 027), written from their callers.
namespace ZALDETIA.CommonLibrary.Preferences
{
    /// <summary>Settings for quoting preferences whose names may be shown translated.</summary>
    public static class QuotingPreferences
    {
        /// <summary>Whether preference names may be translated (then compared by their untranslated names).</summary>
        public static bool CheckForTranslation { get; set; }

        /// <summary>
        /// The name the grille type (or, with GrilleType false, the grille pattern) preference is shown
        /// under; the untranslated name when no translation of it is known.
        /// </summary>
        public static string TryGetTranslatedGrilleTypeOrPatternName(bool GrilleType = true)
        {
            string sName = GrilleType ? "Grille Type" : "Grille Pattern";
            string sTranslated;
            return TranslatedNames.TryGetValue(sName, out sTranslated) && !string.IsNullOrEmpty(sTranslated) ? sTranslated : sName;
        }

        /// <summary>Translated names of the fixed preference names, by untranslated name.</summary>
        public static readonly System.Collections.Generic.Dictionary<string, string> TranslatedNames = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>
        /// A copy of the list with each preference named as translated (ToTranslated) or by its
        /// untranslated name; a preference never translated keeps its name.
        /// </summary>
        public static clsPreferencesList TranslatePreferenceList(clsPreferencesList Preferences, bool ToTranslated)
        {
            clsPreferencesList oList = new clsPreferencesList();
            foreach (clsPreferences oPreference in Preferences)
            {
                clsPreferences oCopy = (clsPreferences)oPreference.Clone();
                if (!ToTranslated && oPreference.UntranslatedName != null)
                {
                    oCopy.TranslatedName = oPreference.Name;
                    oCopy.Name = oPreference.UntranslatedName;
                    oCopy.UntranslatedName = null;
                }
                else if (ToTranslated && oPreference.TranslatedName != null)
                {
                    oCopy.UntranslatedName = oPreference.Name;
                    oCopy.Name = oPreference.TranslatedName;
                    oCopy.TranslatedName = null;
                }
                oList.Add(oCopy);
            }
            return oList;
        }
    }
}
