// Missing type written from its callers (the SKU quick order entry form of the customer programming points PeldaRo, part 041).
using System.Collections.Generic;
using AlviLin;
using TelreRex;
using ZALDETIA.CommonLibrary.Quotation;

namespace PeldaRo.SKUQuickOrderEntry
{
    /// <summary>One SKU line of the quick order entry grid: the item, its line of the quote and what the grid shows of it.</summary>
    public class SKUEntry
    {
        public SKU SKUInfo { get; set; } = new SKU();
        public clsLineItemMaster LIM { get; set; }
        public float Qty { get; set; }
        public string UOM { get; set; }
        public string DefaultUOM { get; set; }
        public string UOMQuestionName { get; set; }
        /// <summary>The units of measure the item offers (name, text).</summary>
        public Dictionary<string, string> AvailableUOM { get; set; } = new Dictionary<string, string>();
        public int OrderIncrement { get; set; }
        public List<SKUPreferences> Preferences { get; } = new List<SKUPreferences>();
        public double DealerPirce { get; set; }
        public bool HasError { get; set; }
        /// <summary>The SKU number is not in the item list.</summary>
        public bool SKUNotExist { get; set; }
    }
}
