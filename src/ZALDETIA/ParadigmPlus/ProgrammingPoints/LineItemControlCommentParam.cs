using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to GetLineItemControlComment: the row whose comment (room) the line-item list shows.
    /// </summary>
    public class LineItemControlCommentParam : BaseLineItemProgrammingPointParams
    {
        public LineItemControlCommentParam(clsQuotation quote, clsLineItemMaster lim, clsLineItem li, clsApplicationObject appObject, LineItemDisplayType displayType)
            : base(appObject, quote, lim, li)
        {
            DisplayType = displayType;
        }

        public LineItemDisplayType DisplayType { get; private set; }
    }
}
