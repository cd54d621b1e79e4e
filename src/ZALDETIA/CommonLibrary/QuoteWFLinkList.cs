using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Links between the tasks of a quote's workflow.
    /// </summary>
    public class QuoteWFLinkList : List<QuoteWFLink>
    {
    }
}
