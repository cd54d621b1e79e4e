// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after the Update button ran on a quote.</summary>
    public class AfterUpdateBtnActionParam : BaseQuoteProgrammingPointParams
    {
        public AfterUpdateBtnActionParam(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
