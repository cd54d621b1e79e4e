using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to a programming point about a quote.
    /// </summary>
    public class BaseQuoteProgrammingPointParams : BaseProgrammingPointParams
    {
        public BaseQuoteProgrammingPointParams(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject)
        {
            Quote = quote;
        }

        public clsQuotation Quote { get; private set; }
    }
}
