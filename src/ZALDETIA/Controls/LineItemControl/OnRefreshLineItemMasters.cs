namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The PO grid asks the quote screen to show the quote's lines again.
    /// </summary>
    public delegate void OnRefreshLineItemMasters();
}
