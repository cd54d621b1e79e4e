namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// What a setup charge rule sums over the quote's lines: their quantities, their field values once per quote, or value times quantity.
    /// </summary>
    public enum SetupChargeRuleTypes
    {
        Quantity,
        Value_Per_Quote,
        Value_Per_Unit
    }
}
