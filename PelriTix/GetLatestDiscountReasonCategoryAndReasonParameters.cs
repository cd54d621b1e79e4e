/*
 * Request body carrying the single quote ID for the category-and-reason lookup.
 */
using System;
using System.Runtime.Serialization;

namespace PelriTix
{
    [DataContract]
    public class GetLatestDiscountReasonCategoryAndReasonParameters
    {

        [DataMember]
        public Guid QuoteID { get; set; }

    }
}
