// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>A file attached to a quote or one of its lines. Dirty marks data still to be saved; DataLoaded tells whether AttachmentData has been read.</summary>
    public class QuoteAttachmentBase
    {
        public int QuoteAttachmentID { get; set; }
        public Guid QuoteID { get; set; }
        public Guid LineItemMasterID { get; set; }
        public Guid LineID { get; set; }
        public Guid AttachmentID { get; set; }
        public byte[] AttachmentData { get; set; }
        public byte[] Thumbnail { get; set; }
        public DateTime AttachmentCreatedDate { get; set; }
        public string AttachmentFileName { get; set; }
        public string AttachmentHashCode { get; set; }
        public string Description { get; set; }
        public bool ShowInReports { get; set; }
        public QuoteAttachmentType AttachmentType { get; set; }
        public QuoteAttachmentSource AttachmentSource { get; set; }
        public int AttachmentNumber { get; set; }
        public QuoteAttachmentAccessScope AccessScope { get; set; }
        public Guid UserID { get; set; }
        public Guid ReportID { get; set; }
        public bool Dirty { get; set; }
        public bool DataLoaded { get; set; }
        /// <summary>The signatures of a signed document; null when it has none.</summary>
        public List<SignedDocumentSignature> Signatures { get; set; }
    }
}
