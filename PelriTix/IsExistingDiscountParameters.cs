/*
 * Request body pairing an integration ID with a discount name, both passed to the existence check.
 */
using System.Runtime.Serialization;

namespace PelriTix
{
    [DataContract]
    public class IsExistingDiscountParameters
    {
        [DataMember]
        public string IntegrationID { get; set; }
        [DataMember]
        public string DiscountName { get; set; }
    }
}
