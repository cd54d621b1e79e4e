using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The user selected a row.
    /// </summary>
    public delegate void LineItemUserSelectedEventHandler(LineItemDisplayData sender);
}
