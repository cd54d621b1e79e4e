using System.Collections.Generic;

namespace AlviLin
{
    /// <summary>
    /// The SKU information a SKU line keeps in its extra data (see VALDENORShared.RetrieveSKULineExtraField).
    /// </summary>
    public class SKULineExtraField
    {
        public SKULineExtraField()
        {
            AvailableUOM = new Dictionary<string, string>();
            SKUPreferences = new List<SKUPreferences>();
        }

        public bool IsValidSKU { get; set; }
        public string Description { get; set; }
        public string UOMQuestionName { get; set; }
        public string DefaultUOM { get; set; }
        /// <summary>Back-end name to display name.</summary>
        public Dictionary<string, string> AvailableUOM { get; set; }
        public string CurrentUOM { get; set; }
        public int OrderIncrement { get; set; }
        public List<SKUPreferences> SKUPreferences { get; set; }
    }
}
