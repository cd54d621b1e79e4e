// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>Who may see a quote attachment; stored as numbers.</summary>
    public enum QuoteAttachmentAccessScope
    {

    }
}
