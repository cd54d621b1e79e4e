using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The input of an operation that the user service hands to the quote screen
    /// (MasterControlQoute.PerformEditRequest): what to do, on which line, and its values.
    /// </summary>
    public class QuoteInputData
    {
        public QuoteInputData()
        {
            NewQuantity = float.NaN;
        }

        public LineEditRequestType LineEditRequest { get; set; }
        /// <summary>The line item; Guid.Empty: the line master itself.</summary>
        public Guid LineItemID { get; set; }
        /// <summary>The quantity of a QuantityChange; NaN when none was given.</summary>
        public float NewQuantity { get; set; }
        public QuoteHeaderFieldTypes? ModifiedQuoteHeaderFieldType { get; set; }
    }
}
