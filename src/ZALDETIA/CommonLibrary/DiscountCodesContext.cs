// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Context of discount codes.</summary>
    public enum DiscountCodesContext
    {
        /// <summary>The user's ordinary discount codes.</summary>
        Discount,
        /// <summary>The user's customer list price codes.</summary>
        Cust
    }
}
