/*
 * Response for the existence check; IsExisting stays false unless the lookup succeeds.
 */
using System.Runtime.Serialization;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace PelriTix
{
    [DataContract]
    public class IsExistingDiscountResponse : ServiceReturnCodeWrapper
    {
        [DataMember]
        public bool IsExisting { get; set; }    
    }
}
