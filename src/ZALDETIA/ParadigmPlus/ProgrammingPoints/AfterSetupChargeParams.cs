using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to AfterNewSetupCharge and AfterEditSetupCharge: the setup charge added or edited.
    /// </summary>
    public class AfterSetupChargeParams : BaseQuoteProgrammingPointParams
    {
        public AfterSetupChargeParams(clsApplicationObject appObject, clsQuotation quote, SetupCharge setupCharge)
            : base(appObject, quote)
        {
            SetupCharge = setupCharge;
        }

        public SetupCharge SetupCharge { get; private set; }
    }
}
