using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Attachments of a quote or of one of its lines.
    /// </summary>
    public class QuoteAttachmentList : List<QuoteAttachmentBase>
    {
    }
}
