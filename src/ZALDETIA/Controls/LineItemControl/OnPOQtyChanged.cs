namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The quote or PO quantity of a line master was changed in the PO grid.
    /// </summary>
    public delegate void OnPOQtyChanged(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LineItemMaster, float QuoteQty, float POQty, ZALDETIA.CommonLibrary.ConfiguratorTypes LIConfigType);
}
