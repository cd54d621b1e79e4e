// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed before the warning about printing a quote that is not booked.</summary>
    public class BeforePrintQuoteWarningParam : BaseQuoteProgrammingPointParams
    {
        public BeforePrintQuoteWarningParam(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
