/*
 * Request body for saving one discount reason. It identifies the quote, the line item and the
 * user, and gives the category and reason text. It also carries four double values (pre- and
 * post-edit price, and before and after quote discount), which are forwarded unchanged to the data
 * layer's save call.
 */
using System;
using System.Runtime.Serialization;

namespace PelriTix
{
    [DataContract]
    public class SaveDiscountReasonParameters
    {

        [DataMember]
        public Guid QuoteID { get; set; }
        [DataMember]
        public Guid LineItemID { get; set; }
        [DataMember]
        public string DiscountReasonCategory { get; set; }
        [DataMember]
        public string DiscountReason { get; set; }
        [DataMember]
        public Guid DiscountUser { get; set; }
        [DataMember]
        public double PreEditPrice { get; set; }
        [DataMember]
        public double PostEditPrice { get; set; }
        [DataMember]
        public double BeforeQuoteDiscount { get; set; }
        [DataMember]
        public double AfterQuoteDiscount { get; set; }

    }
}
