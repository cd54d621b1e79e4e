// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed to BeforeQuoteOrder; RunPriceUpdate asks the caller to update the prices before ordering.</summary>
    public class BeforeQuoteOrderParameters : BaseQuoteProgrammingPointParams
    {
        public BeforeQuoteOrderParameters(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }

        public bool RunPriceUpdate { get; set; }
    }
}
