/*
 * Request body carrying the client Guid whose sales territory is looked up.
 */
using System;
using System.Runtime.Serialization;

namespace PelriTix
{
    [DataContract]
    public class GetClientSalesTerritoryParameter
    {
        [DataMember]
        public Guid ClientID { get; set; }
    }
}
