/*
 * Response returning a pair of strings from the category-and-reason lookup for a quote, plus the
 * inherited return code.
 */
using System;
using System.Runtime.Serialization;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace PelriTix
{
    [DataContract]
    public class GetLatestDiscountReasonCategoryAndReasonResponse : ServiceReturnCodeWrapper
    {
        [DataMember]
        public Tuple<string, string> CategoryAndReason { get; set; } 

    }
}
