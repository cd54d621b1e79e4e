using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to GetDiscountEffectiveDate: the quote whose client discounts are read.
    /// </summary>
    public class GetDiscountEffectiveDateParams : BaseQuoteProgrammingPointParams
    {
        public GetDiscountEffectiveDateParams(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
