// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>The hash of an attachment the caller already holds.</summary>
    public class AttachmentHashCode
    {
        public Guid AttachmentID { get; set; }
        public string HashCode { get; set; }
    }
}
