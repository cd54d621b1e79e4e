// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>Discount codes.</summary>
    [Serializable]
    public class DiscountCodeList : List<DiscountCode>
    {
    }
}
