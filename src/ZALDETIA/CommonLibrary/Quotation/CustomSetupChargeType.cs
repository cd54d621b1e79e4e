namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The kind of a catalogue (custom) setup charge; None on a charge taken onto a quote as the
    /// user's own.
    /// </summary>
    public enum CustomSetupChargeType
    {
        None = 0,
        Standard = 1,
        Stock = 2,
        Setup = 3,
        FledgedDealerPayment = 4
    }
}
