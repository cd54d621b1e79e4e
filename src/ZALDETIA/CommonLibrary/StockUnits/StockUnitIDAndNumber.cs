namespace ZALDETIA.CommonLibrary.StockUnits
{
    /// <summary>
    /// A stock unit as a search lists it: its id, number and brand.
    /// </summary>
    public class StockUnitIDAndNumber
    {
        public StockUnitIDAndNumber()
        {
            SKUNumber = "";
            BrandDisplayName = "";
        }

        public int SKUID { get; set; }
        public string SKUNumber { get; set; }
        public string BrandDisplayName { get; set; }
    }
}
