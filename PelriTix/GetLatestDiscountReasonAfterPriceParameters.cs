/*
 * Request body: a quote ID and a list of line item IDs, passed together to the after-price
 * discount reason lookup.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace PelriTix
{
    [DataContract]
    public class GetLatestDiscountReasonAfterPriceParameters
    {

        [DataMember]
        public Guid QuoteID { get; set; }
        [DataMember]
        public List<Guid> LineItemIDs { get; set; }

    }
}
