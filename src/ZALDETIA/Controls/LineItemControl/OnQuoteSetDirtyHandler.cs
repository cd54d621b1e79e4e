namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The PO grid changed the quote (bHeavy: the change needs the quote to be priced again).
    /// </summary>
    public delegate void OnQuoteSetDirtyHandler(bool bHeavy);
}
