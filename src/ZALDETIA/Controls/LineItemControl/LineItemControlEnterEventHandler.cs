using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Something is dragged over a row.
    /// </summary>
    public delegate void LineItemControlEnterEventHandler(object source, System.Windows.DragEventArgs e);
}
