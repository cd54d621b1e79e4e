using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to FindWorkflow: the quote and the workflow being set up for it.
    /// </summary>
    public class FindWorkflowParams : BaseQuoteProgrammingPointParams
    {
        public FindWorkflowParams(clsApplicationObject appObject, clsQuotation quote, QuoteWFInfo quoteWorkflow)
            : base(appObject, quote)
        {
            QuoteWorkflow = quoteWorkflow;
        }

        public QuoteWFInfo QuoteWorkflow { get; private set; }
    }
}
