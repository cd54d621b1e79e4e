using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// What GetBestTieredPromotion found: the tiered promotion that gives the best price.
    /// </summary>
    public class GetBestTieredPromotionResults
    {
        public CustomerPriceItem BestTieredPromotion { get; set; }
    }
}
