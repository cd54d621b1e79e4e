using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The customer promotions applied to a line.
    /// </summary>
    public class AppliedCustomerPromotionList : List<AppliedCustomerPromotion>
    {
    }
}
