namespace ZALDETIA.CommonLibrary.Purchasing
{
    /// <summary>
    /// What a receiving threshold is set for.
    /// </summary>
    public enum ReceivingThresholdLevels
    {
        PurchasedPartsGroup = 0
    }
}
