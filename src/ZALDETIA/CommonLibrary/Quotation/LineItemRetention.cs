using System;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A share of a line's charged amount held back until later; pricing fills RetentionValue.
    /// A retention may point at a template option quote through OptionQuoteID.
    /// </summary>
    public class LineItemRetention
    {
        public double Percentage { get; set; }
        public float Quantity { get; set; }
        public double RetentionValue { get; set; }
        public Guid OptionQuoteID { get; set; }
        public bool Deleted { get; set; }
    }
}
