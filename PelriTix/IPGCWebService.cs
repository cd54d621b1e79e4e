/*
 * Defines the service contract that VALDENORWebService implements: six POST operations, each
 * taking one parameter object and returning a response derived from ServiceReturnCodeWrapper, plus
 * a GET liveness check. The UriTemplate values set each operation's relative address.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace PelriTix
{
    [ServiceContract(Namespace = "http://contract.example/contract")]
    public interface IPGCWebService
    {
        /// <summary>
        /// The wrapped body style requires the argument to sit under its parameter name, param, and
        /// returns the result wrapped in an element or member named for the operation's result.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveDiscountReason", Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped)]
        SaveDiscountReasonResponse SaveDiscountReason(SaveDiscountReasonParameters param);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetLatestDiscountReasonAfterPrice", Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped)]
        GetLatestDiscountReasonAfterPriceResponse GetLatestDiscountReasonAfterPrice(GetLatestDiscountReasonAfterPriceParameters param);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetLatestDiscountReasonCategoryAndReason", Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped)]
        GetLatestDiscountReasonCategoryAndReasonResponse GetLatestDiscountReasonCategoryAndReason(GetLatestDiscountReasonCategoryAndReasonParameters param);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetClientSalesTerritory", Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped)]
        GetClientSalesTerritoryResponse GetClientSalesTerritory(GetClientSalesTerritoryParameter param);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetDiscounts", Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped)]
        GetDiscountResponse GetDiscounts(GetDiscountParameters param);

        [OperationContract]
        [WebInvoke(UriTemplate = "IsExistingDiscount", Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped)]
        IsExistingDiscountResponse IsExistingDiscount(IsExistingDiscountParameters param);

        /// <summary>
        /// IsAlive is the only GET and takes no body; its implementation returns true.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "IsAlive/")]
        bool IsAlive();

    }
}
