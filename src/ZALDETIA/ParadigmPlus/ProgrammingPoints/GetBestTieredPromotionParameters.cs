using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to GetBestTieredPromotion: a brand of the quote, its totals and (when given) the
    /// masters they were taken from; the hook puts the best promotion in Results.
    /// </summary>
    public class GetBestTieredPromotionParameters : BaseQuoteProgrammingPointParams
    {
        public GetBestTieredPromotionParameters(clsApplicationObject appObject, clsQuotation quote, int brandID, BrandTotal brandTotal)
            : this(appObject, quote, brandID, brandTotal, null)
        {
        }

        public GetBestTieredPromotionParameters(clsApplicationObject appObject, clsQuotation quote, int brandID, BrandTotal brandTotal, LineItemMasterList lineItemMasters)
            : base(appObject, quote)
        {
            BrandID = brandID;
            BrandTotal = brandTotal;
            LineItemMasters = lineItemMasters;
            Results = new GetBestTieredPromotionResults();
        }

        public int BrandID { get; private set; }
        public BrandTotal BrandTotal { get; private set; }
        public LineItemMasterList LineItemMasters { get; private set; }
        public GetBestTieredPromotionResults Results { get; private set; }
    }
}
