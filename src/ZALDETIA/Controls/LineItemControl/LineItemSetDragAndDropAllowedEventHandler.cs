using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Drag and drop is switched on or off for a row.
    /// </summary>
    public delegate void LineItemSetDragAndDropAllowedEventHandler(LineItemDisplayData sender, bool allowed);
}
