// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after a quote was created from a template.</summary>
    public class AfterCreateQuoteFromTemplateParam : BaseQuoteProgrammingPointParams
    {
        public AfterCreateQuoteFromTemplateParam(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
