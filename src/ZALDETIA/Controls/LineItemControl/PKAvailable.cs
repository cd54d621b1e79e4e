namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Cached answer of the PK-version check of a row (LineItemControlSharedResources.PKAvailableCache).
    /// </summary>
    public enum PKAvailable
    {
        Available,
        NotAvailable
    }
}
