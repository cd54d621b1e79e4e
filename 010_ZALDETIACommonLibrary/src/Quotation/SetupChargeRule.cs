namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A rule that adds a setup charge to a quote.
    /// </summary>
    public class SetupChargeRule
    {
    }
}
