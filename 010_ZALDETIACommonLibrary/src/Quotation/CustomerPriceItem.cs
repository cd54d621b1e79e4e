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
    }
}
