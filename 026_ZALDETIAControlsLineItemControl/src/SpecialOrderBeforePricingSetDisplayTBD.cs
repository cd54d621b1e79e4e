namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Which price cells of a special-order unit whose pricing is not set show T.B.D.
    /// </summary>
    public enum SpecialOrderBeforePricingSetDisplayTBD
    {
        None,
        AllPricingColums,
        OnlyCustomerColumn
    }
}
