using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Stored quotes found by a search.
    /// </summary>
    public class QuoteArchiveBaseList : List<QuoteArchiveBase>
    {
    }
}
