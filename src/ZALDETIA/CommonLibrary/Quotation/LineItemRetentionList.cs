using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The retentions of a line item.
    /// </summary>
    public class LineItemRetentionList : List<LineItemRetention>
    {
    }
}
