// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the program asks for the customer's own discounts of a quote.</summary>
    public class GetCustomDiscountsParameters : BaseQuoteProgrammingPointParams
    {
        public GetCustomDiscountsParameters(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
