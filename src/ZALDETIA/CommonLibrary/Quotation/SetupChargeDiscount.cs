namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The discount a setup charge range gives: the client's discount with the given ID (or
    /// name), or the discount of the linked lines.
    /// </summary>
    public class SetupChargeDiscount
    {
        public SetupChargeDiscountTypes DiscountType { get; set; }
        public int DiscountID { get; set; }
        public string DiscountName { get; set; } = string.Empty;
    }
}
