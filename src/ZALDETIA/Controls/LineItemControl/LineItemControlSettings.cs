/*
 * Holds, as plain settable properties, what the host passes to the line-item list: the quote and
 * application objects, the view, which prices, columns and icons show, and which edits are
 * allowed. Its only logic is the constructor's defaults; everything else is whatever the caller
 * assigns.
 */
using System.Collections.Generic;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// What the host of the line-item list tells it: the quote shown, the user's rights on it
    /// and which columns, prices and icons are shown.
    /// </summary>
    public class LineItemControlSettings
    {
        public LineItemControlSettings()
        {
            // Starts in the standard view, with an empty brand list so LineItemMasterBrandIcons is
            // not null unless a caller sets it so, and with no TBD display for special orders.
            LineItemControlView = LineItemControlViews.Standard;
            LineItemMasterBrandIcons = new List<CPBrand>();
            SpecialOrderBeforePricingSetDisplayTBD = SpecialOrderBeforePricingSetDisplayTBD.None;
        }

        public clsApplicationObject AppObject { get; set; }
        public clsQuotation Quote { get; set; }
        public AProgrammingPoints ProgrammingPoints { get; set; }
        public LineItemControlImageList LineItemAndLineItemMasterImages { get; set; }
        public LineItemControlViews LineItemControlView { get; set; }
        public List<CPBrand> LineItemMasterBrandIcons { get; set; }

        /// <summary>
        /// Every bool property here and below starts false until the host sets it, and the object
        /// properties other than the three set in the constructor start null.
        /// </summary>
        public bool AlwaysHideCustomerPriceForQuote { get; set; }
        public bool OnlyDisplayCustomerPriceOnLIControl { get; set; }
        public bool ShowPromotionalCustomerPricing { get; set; }
        public SpecialOrderBeforePricingSetDisplayTBD SpecialOrderBeforePricingSetDisplayTBD { get; set; }

        public bool CustomerPriceVisible { get; set; }
        public bool DealerPriceVisible { get; set; }
        public bool ManufacturerPriceVisible { get; set; }
        public bool ListPriceVisible { get; set; }
        public bool CtrCustomPriceVisible { get; set; }
        public bool DlrCustomPriceVisible { get; set; }
        public bool EditCtrPrice { get; set; }
        public bool EditDlrPrice { get; set; }
        public bool EditCustomLIQuantity { get; set; }

        public bool CommentVisible { get; set; }
        public bool CommentLocked { get; set; }
        public bool LeadTimeVisible { get; set; }
        public bool PKVersionVisible { get; set; }
        public bool ShowSKUIdentifierColumn { get; set; }
        public bool ShowRejectedColumn { get; set; }
        public bool ShowExtraIcons { get; set; }
        public bool ShowRemakeIcon { get; set; }
        public bool ShowFirstLIOnly { get; set; }
        public bool UseWireFrameForImage { get; set; }

        #region Set by the quote screen (009's MasterControlQoute)
        /// <summary>
        /// These are plain properties like the rest; nothing in this class fills them, so they keep
        /// their defaults until the quote screen assigns them.
        /// </summary>
        public ConfiguratorStructList Configurators { get; set; }
        public bool ColorUserEnteredParts { get; set; }
        /// <summary>
        /// Unless set, QuantityColor is Color.Empty, MaxCommentLength is 0, and CommentHeaderName
        /// and Configurators are null.
        /// </summary>
        public System.Drawing.Color QuantityColor { get; set; }
        public string CommentHeaderName { get; set; }
        public int MaxCommentLength { get; set; }
        public bool HideManufacturerPricesOnLIControl { get; set; }
        public bool HideCustomerPricing { get; set; }
        public bool DisableHidePricingButtonOnLIControl { get; set; }
        #endregion
    }
}
