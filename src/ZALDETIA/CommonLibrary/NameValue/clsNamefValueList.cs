using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>
    /// Named numbers (e.g. a client's discounts by code).
    /// </summary>
    public class clsNamefValueList : List<clsNamefValue>
    {
    }
}
