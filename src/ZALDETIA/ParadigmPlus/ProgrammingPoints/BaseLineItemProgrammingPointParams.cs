using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to a programming point about one line item of a line item master.
    /// </summary>
    public class BaseLineItemProgrammingPointParams : BaseLineItemMasterProgrammingPointParams
    {
        public BaseLineItemProgrammingPointParams(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster lim, clsLineItem li)
            : base(appObject, quote, lim)
        {
            LineItem = li;
        }

        public clsLineItem LineItem { get; private set; }
    }
}
