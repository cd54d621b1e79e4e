using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// A row's data was edited in the list.
    /// </summary>
    public delegate void LineItemEditEventHandler(clsLineItemMaster lineItemMaster, clsLineItem lineItem, LineItemEditType editType, LineItemEditedData newData);
}
