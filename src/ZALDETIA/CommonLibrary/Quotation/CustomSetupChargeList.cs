using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>The catalogue setup charges a data access hands back.</summary>
    public class CustomSetupChargeList : List<CustomSetupCharge>
    {
    }
}
