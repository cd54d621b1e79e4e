using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// What the quote screen (009's MasterControlQoute) tells the line-item master container: the
    /// price columns and totals the user may see, and whether (and from where) it shows the PO grid.
    /// </summary>
    public class LineItemMasterContainerSettings
    {
        public bool ShowCustomDealerPrice { get; set; }
        public bool ShowCustomCustomerPrice { get; set; }
        public bool ShowCashDeposit { get; set; }
        public bool ShowDealerPrice { get; set; }
        public bool ShowCalculateCost { get; set; }
        public bool ShowDealerCustomPricing { get; set; }
        public bool EditDealerCustomPricing { get; set; }
        public bool TwoStepUser { get; set; }
        public bool ShowDealerCustomTax { get; set; }
        public bool ShowDealerCustomFreight { get; set; }
        public bool ShowDealerCustomMisc { get; set; }
        public bool ShowPricingTotalsOnLineItemsTab { get; set; }
        public bool ShowCustomerCustomFreight { get; set; }
        public bool ShowCustomerCustomLabor { get; set; }
        public bool ShowCustomerCustomTax { get; set; }

        public bool EnablePOFunctionality { get; set; }
        public bool QuoteViewAllowed { get; set; }
        public bool POViewAllowed { get; set; }
        public bool POViewAllowedLimited { get; set; }
        public bool ShowPOViewAdmin { get; set; }
        public bool ShowPOViewImmediate { get; set; }
        /// <summary>The assembly (file name, in POControlAssemblyPath) and class of a PO grid that replaces the standard one.</summary>
        public string POControlAssemblyName { get; set; }
        public string POControlClassName { get; set; }
        public string POControlAssemblyPath { get; set; }

        public clsApplicationObject AppObject { get; set; }
        public AProgrammingPoints ProgrammingPoints { get; set; }
        public clsQuotation Quote { get; set; }
    }
}
