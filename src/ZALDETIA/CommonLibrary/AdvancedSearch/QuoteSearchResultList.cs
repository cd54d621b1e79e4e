/*
 * A plain list holding the quotes that a search found.
 */
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.AdvancedSearch
{
    public class QuoteSearchResultList : List<QuoteSearchResult>
    {
    }
}
