namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The setup charge rules of the configuration.
    /// </summary>
    public class SetupChargeRuleList : System.Collections.Generic.List<SetupChargeRule>
    {
    }
}
