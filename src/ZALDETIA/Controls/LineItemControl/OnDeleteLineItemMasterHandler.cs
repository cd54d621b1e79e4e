namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The user deleted a line master in the PO grid.
    /// </summary>
    public delegate void OnDeleteLineItemMasterHandler(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LineItemMaster);
}
