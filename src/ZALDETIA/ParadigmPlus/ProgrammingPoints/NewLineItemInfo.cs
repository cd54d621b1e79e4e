// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after a new line was added to a quote.</summary>
    public class NewLineItemInfo : BaseQuoteProgrammingPointParams
    {
        public NewLineItemInfo(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster newLIM)
            : base(appObject, quote)
        {
            NewLIM = newLIM;
        }

        public clsLineItemMaster NewLIM { get; private set; }
    }
}
