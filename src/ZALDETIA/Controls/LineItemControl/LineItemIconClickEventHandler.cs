using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// An icon of a row was clicked.
    /// </summary>
    public delegate void LineItemIconClickEventHandler(IconInformation iconInformation);
}
