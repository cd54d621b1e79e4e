using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// A row is to be redrawn (its cell controls rebuilt when clearExistingControls).
    /// </summary>
    public delegate void RefreshLineEventHandler(bool clearExistingControls);
}
