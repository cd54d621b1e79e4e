// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed before an alternate of a quote is created.</summary>
    public class BeforeCreateAlternateParameters : BaseQuoteProgrammingPointParams
    {
        public BeforeCreateAlternateParameters(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
