// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the program asks whether a line may be canceled, with its own answer.</summary>
    public class LineCancellationInputParams : BaseLineItemMasterProgrammingPointParams
    {
        public LineCancellationInputParams(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster lim, CanLineBeCanceled preCalculatedValue)
            : base(appObject, quote, lim)
        {
            PreCalculatedValue = preCalculatedValue;
        }

        public CanLineBeCanceled PreCalculatedValue { get; private set; }
    }
}
