using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to a programming point about one line item master of a quote.
    /// </summary>
    public class BaseLineItemMasterProgrammingPointParams : BaseQuoteProgrammingPointParams
    {
        public BaseLineItemMasterProgrammingPointParams(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster lim)
            : base(appObject, quote)
        {
            LineItemMaster = lim;
        }

        public clsLineItemMaster LineItemMaster { get; private set; }
    }
}
