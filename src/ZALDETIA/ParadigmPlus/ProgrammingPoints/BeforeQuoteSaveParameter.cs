// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed to BeforeQuoteSave: the quote about to be saved.</summary>
    public class BeforeQuoteSaveParameter : BaseQuoteProgrammingPointParams
    {
        public BeforeQuoteSaveParameter(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
