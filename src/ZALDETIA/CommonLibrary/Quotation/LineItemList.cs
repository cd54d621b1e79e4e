using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The line items of a master, or the sub line items (value adds and children) of a line item.
    /// </summary>
    public class LineItemList : List<clsLineItem>
    {
    }
}
