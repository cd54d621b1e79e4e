using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to GetLineItemControlDescription: the row whose description the line-item list shows.
    /// </summary>
    public class LineItemControlDescriptionParam : BaseLineItemProgrammingPointParams
    {
        public LineItemControlDescriptionParam(clsQuotation quote, clsLineItemMaster lim, clsLineItem li, clsApplicationObject appObject, LineItemDisplayType displayType)
            : base(appObject, quote, lim, li)
        {
            DisplayType = displayType;
        }

        public LineItemDisplayType DisplayType { get; private set; }
    }
}
