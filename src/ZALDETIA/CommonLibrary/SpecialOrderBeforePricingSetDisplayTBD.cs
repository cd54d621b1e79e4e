namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Which price cells of the line-item list show T.B.D. for a special-order unit whose pricing
    /// is not set (a program setting handed to the list).
    /// </summary>
    public enum SpecialOrderBeforePricingSetDisplayTBD
    {
        None,
        AllPricingColums,
        OnlyCustomerColumn
    }
}
