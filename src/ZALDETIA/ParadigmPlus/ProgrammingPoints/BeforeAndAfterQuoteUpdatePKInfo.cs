// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed around the update of a quote to the latest product knowledge.</summary>
    public class BeforeAndAfterQuoteUpdatePKInfo : BaseQuoteProgrammingPointParams
    {
        public BeforeAndAfterQuoteUpdatePKInfo(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
