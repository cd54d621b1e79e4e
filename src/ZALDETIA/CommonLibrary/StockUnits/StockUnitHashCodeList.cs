// Missing type of the stock units (written for part 011 from its caller,
// WindowAndDoorConfigurator.UpdateStockUnitProductKnowledge): the hash code of each line of a stock unit.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ZALDETIA.CommonLibrary.StockUnits
{
    /// <summary>The hash code of each line of a stock unit, by line item ID.</summary>
    public class StockUnitHashCodeList : Dictionary<Guid, string>
    {
        public string GetSerialization()
        {
            var oRoot = new XElement("StockUnitHashCodeList");
            foreach (KeyValuePair<Guid, string> oPair in this)
                oRoot.Add(new XElement("HashCode", new XAttribute("LineItemID", oPair.Key), new XAttribute("Value", oPair.Value ?? string.Empty)));
            return oRoot.ToString();
        }
    }
}
