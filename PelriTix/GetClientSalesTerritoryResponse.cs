/*
 * Response for the sales territory lookup: the territory string plus the inherited return code and
 * details.
 */
using System.Runtime.Serialization;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace PelriTix
{
    [DataContract]
    public class GetClientSalesTerritoryResponse : ServiceReturnCodeWrapper
    {
        [DataMember]
        public string SalesTerritory { get; set; }
    }
}
