using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The rows of a line master (or its parent) are to be redrawn.
    /// </summary>
    public delegate void RefreshChildLinesEventHandler(LineItemDisplayData sender, bool clearExistingControls);
}
