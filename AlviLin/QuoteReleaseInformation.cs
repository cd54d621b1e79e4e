using System;

namespace AlviLin
{
    /// <summary>
    /// A quote offered for delayed release with its releasable lines.
    /// </summary>
    public class QuoteReleaseInformation
    {
        public QuoteReleaseInformation()
        {
            LineItems = new LineItemReleaseInformationCollection();
        }

        public Guid QuoteID { get; set; }
        public string QuoteNumber { get; set; }
        public string QuoteName { get; set; }
        public string NewQuoteName { get; set; }
        public string Note { get; set; }
        public DateTime? RequestedDate { get; set; }
        public ServiceCommunity ServiceCommunity { get; set; }
        public LineItemReleaseInformationCollection LineItems { get; set; }

        public bool HasSelectedLines
        {
            get
            {
                foreach (LineItemReleaseInformation line in LineItems)
                {
                    if (line.IsSelected) { return true; }
                }
                return false;
            }
        }

        /// <summary>
        /// Copies the quote and each of its lines, so edits to the copy leave this one untouched.
        /// </summary>
        public QuoteReleaseInformation Clone()
        {
            QuoteReleaseInformation copy = (QuoteReleaseInformation)this.MemberwiseClone();
            copy.LineItems = new LineItemReleaseInformationCollection();
            foreach (LineItemReleaseInformation line in LineItems)
            {
                copy.LineItems.Add(line.Clone());
            }
            return copy;
        }
    }
}
