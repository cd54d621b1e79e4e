using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The child lines of a line master are shown or hidden.
    /// </summary>
    public delegate void ChangeChildLineVisiblePropertyEventHandler(clsLineItemMaster lineItemMaster);
}
