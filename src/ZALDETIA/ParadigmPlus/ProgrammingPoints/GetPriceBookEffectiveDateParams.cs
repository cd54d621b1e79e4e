using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to GetPriceBookEffectiveDate: the quote whose price book is chosen.
    /// </summary>
    public class GetPriceBookEffectiveDateParams : BaseQuoteProgrammingPointParams
    {
        public GetPriceBookEffectiveDateParams(clsApplicationObject appObject, clsQuotation quote, bool isNewQuote)
            : base(appObject, quote)
        {
            IsNewQuote = isNewQuote;
        }

        public bool IsNewQuote { get; private set; }
    }
}
