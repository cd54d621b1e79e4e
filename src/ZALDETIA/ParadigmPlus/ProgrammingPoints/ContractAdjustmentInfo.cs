using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to BeforeTemplateOptionSave: the contract template (QuoteToAdjust), the adjustment
    /// made from it (ChildQuote) and how its line selection behaves.
    /// </summary>
    public class ContractAdjustmentInfo : BaseProgrammingPointParams
    {
        public ContractAdjustmentInfo(clsApplicationObject appObject)
            : base(appObject)
        {
            LISelectSetup = new FormLISelectSetup();
        }

        public clsQuotation QuoteToAdjust { get; set; }
        public clsQuotation ChildQuote { get; set; }
        public FormLISelectSetup LISelectSetup { get; private set; }
    }
}
