using System;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The quote discount shares of one line item or setup charge. The price discounts are per
    /// unit; ItemQty holds the item's quantity. The charge discounts are for the item's charges.
    /// </summary>
    public class QuoteDiscountItemLevelTotal
    {
        public QuoteDiscountItemLevelTotal(Guid itemID, decimal itemQty, QuoteDiscountItemLevelTotalTypes itemType)
        {
            ItemID = itemID;
            ItemQty = itemQty;
            ItemType = itemType;
        }

        public Guid ItemID { get; private set; }
        public decimal ItemQty { get; private set; }
        public QuoteDiscountItemLevelTotalTypes ItemType { get; private set; }

        public decimal CustomerPriceDiscount { get; set; }
        public decimal CustomerPriceDiscountForChargeCalculation { get; set; }
        public decimal CustomerFreightAmountDiscount { get; set; }
        public decimal CustomerLaborAmountDiscount { get; set; }

        public decimal DealerPriceDiscount { get; set; }
        public decimal DealerPriceDiscountForChargeCalculation { get; set; }
        public decimal DealerHandlingChargeDiscount { get; set; }
        public decimal DealerMiscChargeDiscount { get; set; }
        public decimal DealerShippingChargeDiscount { get; set; }
        public decimal DealerPackingChargeDiscount { get; set; }
    }
}
