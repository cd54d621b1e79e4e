namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// A line master of the PO grid (dragged out of it).
    /// </summary>
    public delegate void POLineItemEventHandler(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LineItemMaster);
}
