namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The discount a setup charge rule gives.
    /// </summary>
    public class SetupChargeDiscount
    {
    }
}
