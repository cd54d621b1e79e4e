// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>A signature on a signed quote document.</summary>
    public class SignedDocumentSignature
    {
        public WBCSignatureType SignatureType { get; set; }
        public string Name { get; set; }
        public DateTime SignatureDate { get; set; }
    }
}
