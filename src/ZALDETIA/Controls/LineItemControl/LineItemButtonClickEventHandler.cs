using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// A price button of a row was clicked.
    /// </summary>
    public delegate void LineItemButtonClickEventHandler(CellInformationButtons buttonInformation);
}
