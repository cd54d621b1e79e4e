// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed around copying a line: the line copied and its copy.</summary>
    public class CopyLineItemInfo : BaseQuoteProgrammingPointParams
    {
        public CopyLineItemInfo(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster selectedLIM, clsLineItemMaster limClone)
            : base(appObject, quote)
        {
            SelectedLIM = selectedLIM;
            LIMClone = limClone;
        }

        public clsLineItemMaster SelectedLIM { get; private set; }
        public clsLineItemMaster LIMClone { get; private set; }
    }
}
