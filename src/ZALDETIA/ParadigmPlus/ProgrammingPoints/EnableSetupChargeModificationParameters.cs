// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the program asks whether a setup charge may be changed.</summary>
    public class EnableSetupChargeModificationParameters : BaseProgrammingPointParams
    {
        public EnableSetupChargeModificationParameters(clsApplicationObject appObject, SetupCharge setupCharge)
            : base(appObject)
        {
            SetupCharge = setupCharge;
        }

        public SetupCharge SetupCharge { get; private set; }
    }
}
