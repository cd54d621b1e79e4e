using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// An edit of a row's data starts or ends.
    /// </summary>
    public delegate void LineItemControlUserEditEventHandler(LineItemDisplayData sender, bool inProgress);
}
