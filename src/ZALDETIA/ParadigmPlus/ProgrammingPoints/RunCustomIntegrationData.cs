// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed to the custom integration button; QuoteDirtyStatus tells the caller how to refresh the quote.</summary>
    public class RunCustomIntegrationData : BaseQuoteProgrammingPointParams
    {
        public RunCustomIntegrationData(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }

        public DirtyStatus? QuoteDirtyStatus { get; set; }
    }
}
