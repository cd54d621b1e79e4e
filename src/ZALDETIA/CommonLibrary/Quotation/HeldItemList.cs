using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The items held back with a line (retention and held items).
    /// </summary>
    public class HeldItemList : List<clsLineItem>
    {
        public bool HasItems()
        {
            return Count > 0;
        }
    }
}
