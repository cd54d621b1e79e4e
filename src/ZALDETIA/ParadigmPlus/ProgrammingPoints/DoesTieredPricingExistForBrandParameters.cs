using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to DoesTieredPricingExistForBrand: the quote and the brand.
    /// </summary>
    public class DoesTieredPricingExistForBrandParameters
    {
        public DoesTieredPricingExistForBrandParameters(clsQuotation quote, int brandID)
        {
            Quote = quote;
            BrandID = brandID;
        }

        public clsQuotation Quote { get; private set; }
        public int BrandID { get; private set; }
    }
}
