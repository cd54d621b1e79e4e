using System;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// What a clicked price button of a row stands for: its column, its kind and the line it belongs to.
    /// </summary>
    public class CellInformationButtons
    {
        public CellInformationButtons(LineItemDisplayColumns column, ButtonTypes buttonType, Guid lineItemMasterID, Guid lineItemID)
        {
            Column = column;
            ButtonType = buttonType;
            LineItemMasterID = lineItemMasterID;
            LineItemID = lineItemID;
        }

        public LineItemDisplayColumns Column { get; private set; }
        public ButtonTypes ButtonType { get; private set; }
        public Guid LineItemMasterID { get; private set; }
        public Guid LineItemID { get; private set; }
    }
}
