using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to AfterSetupChargesCalculated: the quote whose setup charges were recalculated.
    /// </summary>
    public class AfterSetupChargesCalculatedInfo : BaseQuoteProgrammingPointParams
    {
        public AfterSetupChargesCalculatedInfo(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
