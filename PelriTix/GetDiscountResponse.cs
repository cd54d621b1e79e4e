/*
 * Response holding the discounts for an integration ID as a string-keyed map of floats, plus the
 * inherited return code.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace PelriTix
{
    [DataContract]
    public class GetDiscountResponse : ServiceReturnCodeWrapper
    {
        [DataMember]
        public Dictionary<string, float> Discounts { get; set; } 
    }
}
