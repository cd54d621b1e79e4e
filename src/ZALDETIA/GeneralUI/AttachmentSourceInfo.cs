/*
 * Holds an attachment source kind, the line item it may refer to, and the attachments that belong
 * to it, and builds a display label for them in ToString. The label is the source text from
 * localized resource strings, with the attachment count added when it is wanted and non-zero.
 */
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.GeneralUI.GeneralUIResources;

namespace ZALDETIA.GeneralUI
{
    public class AttachmentSourceInfo
    {
        public AttachmentSourceType SourceType;

        public clsLineItemMaster SourceLine;

        public QuoteAttachmentList RelevantAttachments;

        /// <summary>
        /// Set true by the constructor; when false, ToString leaves out the count even if
        /// attachments exist.
        /// </summary>
        public bool DisplayAttachmentCount;

        public AttachmentSourceInfo(AttachmentSourceType SourceType, clsLineItemMaster SourceLine, QuoteAttachmentList RelevantAttachments)
        {
            this.SourceType = SourceType;
            this.SourceLine = SourceLine;
            this.RelevantAttachments = RelevantAttachments;
            this.DisplayAttachmentCount = true;
        }

        public override string ToString()
        {
            string attSource = string.Empty;

            // A SourceType not listed here leaves the label empty. The Line case reads SourceLine,
            // so SourceLine must be set for that type.
            switch (SourceType)
            {
                case AttachmentSourceType.All:
                    attSource = Strings.AttachmentSourceAll;
                    break;

                case AttachmentSourceType.Quote:
                    attSource = Strings.AttachmentSourceQuote;
                    break;

                case AttachmentSourceType.Line:
                    attSource = string.Format(Strings.AttachmentSourceLine, SourceLine.NumberForDisplay.ToString());
                    break;
            }

            if (this.DisplayAttachmentCount && this.RelevantAttachments != null)
            {
                int attCount = this.RelevantAttachments.Count;

                // A null or empty list adds no count, so the label stays the bare source text.
                if (attCount > 0)
                {
                    attSource = string.Format(Strings.AttachmentSourceCount, attSource, attCount.ToString());
                }
            }

            return attSource;
        }
    }
}
