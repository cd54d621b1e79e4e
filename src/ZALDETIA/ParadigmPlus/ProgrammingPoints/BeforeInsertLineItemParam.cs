// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed before a line is inserted into a quote.</summary>
    public class BeforeInsertLineItemParam : BaseQuoteProgrammingPointParams
    {
        public BeforeInsertLineItemParam(clsApplicationObject appObject, clsQuotation quote)
            : base(appObject, quote)
        {
        }
    }
}
