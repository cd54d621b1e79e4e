using System;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A promotional customer price of one line.
    /// </summary>
    public class CustomerPriceItem
    {
        public Guid LineItemMasterID { get; set; }
        public double CustomerPrice { get; set; }

        /// <summary>
        /// Spreads this promotion (CustomerPrice: the customer total it gives the brand) over the
        /// brand's masters by their first line's share of the brand's dealer total. Each item holds
        /// the per-unit customer price of that first line. Empty when the brand has no dealer total.
        /// </summary>
        public CustomerPriceItemDictionary BuildCustomerPriceItemsForLines(int BrandID, BrandTotal BrandTotal, LineItemMasterList LineItemMasters)
        {
            CustomerPriceItemDictionary dItems = new CustomerPriceItemDictionary();
            if (BrandTotal == null || BrandTotal.DealerTotal == 0)
                return dItems;
            foreach (clsLineItemMaster lim in LineItemMasters)
            {
                if (lim.BrandID != BrandID || lim.LineItems.Count == 0 || lim.LineItems[0].Quantity == 0)
                    continue;
                clsLineItem oLine = lim.LineItems[0];
                double dShare = oLine.DealerExtendedPrice / BrandTotal.DealerTotal;
                dItems[lim.LineItemMasterID] = new CustomerPriceItem
                {
                    LineItemMasterID = lim.LineItemMasterID,
                    CustomerPrice = Math.Round(CustomerPrice * dShare / oLine.Quantity, 2, MidpointRounding.AwayFromZero)
                };
            }
            return dItems;
        }
    }
}
