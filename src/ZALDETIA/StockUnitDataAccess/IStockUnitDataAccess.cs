// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.StockUnitDataAccess
{
    /// <summary>Stock unit data access.</summary>
    public interface IStockUnitDataAccess
    {
        /// <summary>A copy on its own connection; a null location keeps this one's.</summary>
        IStockUnitDataAccess Clone(string DataBaseLocation);
    }
}
