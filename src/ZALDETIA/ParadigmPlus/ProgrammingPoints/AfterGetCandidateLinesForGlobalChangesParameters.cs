using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to AfterGetCandidateLinesForGlobalChanges: the lines a global change would touch;
    /// the hook may take lines out of the list or add some.
    /// </summary>
    public class AfterGetCandidateLinesForGlobalChangesParameters
    {
        public AfterGetCandidateLinesForGlobalChangesParameters(List<clsLineItem> lineItems, clsQuotation quote)
        {
            LineItems = lineItems;
            Quote = quote;
        }

        public List<clsLineItem> LineItems { get; private set; }
        public clsQuotation Quote { get; private set; }
    }
}
