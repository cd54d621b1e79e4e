// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed right before a quote prints.</summary>
    public class BeforeQuotePrintParameters : BaseQuoteProgrammingPointParams
    {
        public BeforeQuotePrintParameters(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }

        public bool RefreshLinesAndMarkQuoteDirty { get; set; }
    }
}
