// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>Where a quote attachment came from; stored as numbers.</summary>
    public enum QuoteAttachmentSource
    {

    }
}
