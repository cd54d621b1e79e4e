// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>The kind of a signature on a signed document; stored as numbers.</summary>
    public enum WBCSignatureType
    {

    }
}
