using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// A row was clicked, double-clicked or set dirty.
    /// </summary>
    public delegate void LineItemSelectedEventHandler(clsLineItemMaster lineItemMaster, clsLineItem lineItem);
}
