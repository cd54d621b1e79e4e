// Missing type written from its callers (quote header validation: parts 022, 036, 041).
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    public class QuoteHeaderErrorList : List<QuoteHeaderError>
    {
    }
}
