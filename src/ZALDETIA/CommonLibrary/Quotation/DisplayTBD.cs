namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Whether special-order units whose pricing is not set yet show their prices as "to be
    /// determined".
    /// </summary>
    public enum DisplayTBD
    {
        OFF = 0
    }
}
