/*
 * Request body naming the integration ID whose discounts are fetched.
 */
using System.Runtime.Serialization;

namespace PelriTix
{
    [DataContract]
    public class GetDiscountParameters
    {
        [DataMember]
        public string IntegrationID { get; set; }
    }
}
