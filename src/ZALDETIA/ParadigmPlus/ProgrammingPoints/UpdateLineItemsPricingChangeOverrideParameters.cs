using System.Collections.Generic;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.UpdatePKBusinessLogic;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to the UpdateLineItemsPricingChangeOverride hooks: one price total before and after
    /// a line is updated to the latest PK, and the texts shown for it (the hook may change them).
    /// </summary>
    public class UpdateLineItemsPricingChangeOverrideParameters : BaseQuoteProgrammingPointParams
    {
        public UpdateLineItemsPricingChangeOverrideParameters(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }

        public string PricingChangeNameToDisplay { get; set; }
        public PriceType CurrentPriceType { get; set; }
        public clsLineItemMaster OldLineItemMaster { get; set; }
        public clsLineItemMaster NewLineItemMaster { get; set; }
        public List<int> RemoveList { get; set; }
        public double OldValue { get; set; }
        public double NewValue { get; set; }
        public double PriceDifference { get; set; }
        public string OldValueToDisplay { get; set; }
        public string NewValueToDisplay { get; set; }
        public string PriceDifferenceToDisplay { get; set; }
        public bool TwoStepUser { get; set; }
        public string StringsList { get; set; }
        public string StringsPriceSuffix { get; set; }
        public string StringsTwoStep { get; set; }
        public Dictionary<object, double> OldPrices { get; set; }
        public Dictionary<object, double> NewPrices { get; set; }
    }
}
