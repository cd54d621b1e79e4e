// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the customer control panel asks for the custom menu options.</summary>
    public class GetCustomerCPMenuOptionsParameters : BaseProgrammingPointParams
    {
        public GetCustomerCPMenuOptionsParameters(clsApplicationObject appObject)
            : base(appObject)
        {
        }
    }
}
