// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after a line was canceled or uncanceled.</summary>
    public class AfterLineItemCancelParameters : BaseQuoteProgrammingPointParams
    {
        public AfterLineItemCancelParameters(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster selectedLIM)
            : base(appObject, quote)
        {
            SelectedLIM = selectedLIM;
        }

        public clsLineItemMaster SelectedLIM { get; private set; }
    }
}
