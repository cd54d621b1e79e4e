namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// A line master was selected in the PO grid (Guid.Empty: none).
    /// </summary>
    public delegate void OnSelectLineItemMasterHandler(System.Guid lineItemMasterID);
}
