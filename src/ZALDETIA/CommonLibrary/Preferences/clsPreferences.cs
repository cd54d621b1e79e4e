// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary.Preferences
{
    /// <summary>A user preference.</summary>
    [Serializable]
    public class clsPreferences
    {
        /// <summary>The preference group the preference belongs to.</summary>
        public string GroupName { get; set; }
        public string Name { get; set; }
        public string AnswerName { get; set; }
        public string AnswerValue { get; set; }
        public string OverrideQuestionAnswerName { get; set; }
        public string BackendGroupName { get; set; }
        public string HeaderName { get; set; }
        public int BrandID { get; set; }

        /// <summary>Whether the preference is for the group (by its name or backend name).</summary>
        public bool GroupNameMatches(string Name)
        {
            return string.Equals(GroupName, Name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(BackendGroupName, Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Whether the preference's untranslated name is Name.</summary>
        public bool NameMatchesUntranslated(string Name)
        {
            return string.Equals(UntranslatedName ?? this.Name, Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The name before translation (null when the name was never translated).</summary>
        public string UntranslatedName { get; set; }

        /// <summary>The translated name, while the preference carries its untranslated one.</summary>
        public string TranslatedName { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
