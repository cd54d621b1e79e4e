namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The PO grid asks that a line be brought up to date through its configurator (its PO status changed).
    /// </summary>
    public delegate void OnUpdateLineItemMasterHandler(System.Guid lineItemMasterID, System.Guid lineItemID);
}
