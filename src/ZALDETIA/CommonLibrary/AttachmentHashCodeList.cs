// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Hashes of attachments the caller already holds.</summary>
    public class AttachmentHashCodeList : List<AttachmentHashCode>
    {
    }
}
