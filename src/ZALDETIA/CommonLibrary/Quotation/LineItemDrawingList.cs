using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The further drawings of a line item or line item master.
    /// </summary>
    public class LineItemDrawingList : List<LineItemDrawing>
    {
    }
}
