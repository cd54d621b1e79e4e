using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.StockUnits
{
    /// <summary>
    /// The price modifications of a stock unit price.
    /// </summary>
    public class StockUnitPriceModActionList : List<StockUnitPriceModAction>
    {
    }
}
