// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Where BeforeAttributeDisplay hands back its own attribute display form (null keeps the program's).</summary>
    public class BeforeAttributeDisplayFormInfo
    {
        public IAttributeDisplay IAttributeDisplay { get; set; }
    }
}
