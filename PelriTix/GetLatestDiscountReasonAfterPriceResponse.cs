/*
 * Response whose DiscountReason maps Guids to double values from the after-price lookup; it is
 * filled only on the success path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace PelriTix
{
    [DataContract]
    public class GetLatestDiscountReasonAfterPriceResponse : ServiceReturnCodeWrapper
    {
        [DataMember]
        public Dictionary<Guid, double> DiscountReason { get; set; } 
    }
}
