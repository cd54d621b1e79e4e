// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed before the program closes.</summary>
    public class BeforeApplicationClosingParam : BaseProgrammingPointParams
    {
        public BeforeApplicationClosingParam(clsApplicationObject appObject)
            : base(appObject)
        {
        }
    }
}
