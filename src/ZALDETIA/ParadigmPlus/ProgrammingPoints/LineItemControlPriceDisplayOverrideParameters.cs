using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.LineItemControl;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to the line-item list's price-display hooks when a row's pricing is not complete:
    /// the price cell asked for and its text. A hook that takes over sets DefaultPrice and
    /// DisplayTypeToReturn and returns true.
    /// </summary>
    public class LineItemControlPriceDisplayOverrideParameters : BaseQuoteProgrammingPointParams
    {
        public LineItemControlPriceDisplayOverrideParameters(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
            DisplayTypeToReturn = LineItemPricingDisplayType.TBD;
        }

        public LineItemPriceType PriceType { get; set; }
        public LineItemPriceCategory PriceCategory { get; set; }
        public bool TwoStep { get; set; }
        public bool TwoStepUser { get; set; }
        public bool OnlyDisplayCustomerPrice { get; set; }
        public string DefaultPrice { get; set; }
        public LineItemPricing LineItemPricingObject { get; set; }
        public LineItemPricingDisplayType DisplayTypeToReturn { get; set; }
    }
}
