/*
 * Implements the web service contract as thin wrappers over the RemoteDataAccess data layer. Each
 * operation creates its response and marks it NONE. It then calls one data-layer method with the
 * DSN connection string from configuration, copies any result onto the response and marks it
 * Success. Any exception is caught and turned into an EXCEPTION code, with its message in
 * ReturnCodeDetails. No state is kept between calls, and exceptions from the data calls are
 * returned rather than thrown, so callers must inspect ServiceReturnCode.
 */
using ZALDETIA.ParadigmPlus.WebCommon;
using System;
using System.ServiceModel;
using TelreRex;

namespace PelriTix
{
    /// <summary>
    /// PerSession with Multiple concurrency lets calls in one session run in parallel; the class
    /// holds no fields, so those calls share no state here. AddressFilterMode.Any accepts messages
    /// whatever their To address.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class VALDENORWebService : IPGCWebService
    {
        /// <summary>
        /// Liveness probe only: returns true without touching configuration or the database.
        /// </summary>
        public bool IsAlive()
        {
            return true;
        }

        public GetLatestDiscountReasonAfterPriceResponse GetLatestDiscountReasonAfterPrice(GetLatestDiscountReasonAfterPriceParameters param)
        {
            GetLatestDiscountReasonAfterPriceResponse response = new GetLatestDiscountReasonAfterPriceResponse();
            // Starting at NONE means no code claims success until the data call has returned.
            response.ServiceReturnCode = ReturnCodes.NONE;

            try
            {
                // A null param or a failing lookup throws here, inside the try, so it becomes an
                // EXCEPTION response instead of a service fault.
                var data = RemoteDataAccess.GetLatestDiscountReasonAfterPrice(param.QuoteID, param.LineItemIDs, Configuration.BraberenConnectionString);
                
                response.DiscountReason = data;
                // Status is set only after data is assigned, so Success always comes with the
                // result in place.
                response.ServiceReturnCode = ReturnCodes.Success;
            }
            catch (Exception exception)
            {
                response.ServiceReturnCode = ReturnCodes.EXCEPTION;
                // Only the exception message is returned; the exception type and stack trace are
                // dropped.
                response.ReturnCodeDetails = exception.Message;
            }

            return response;
        }

        public GetLatestDiscountReasonCategoryAndReasonResponse GetLatestDiscountReasonCategoryAndReason(GetLatestDiscountReasonCategoryAndReasonParameters param)
        {
            GetLatestDiscountReasonCategoryAndReasonResponse response = new GetLatestDiscountReasonCategoryAndReasonResponse();
            response.ServiceReturnCode = ReturnCodes.NONE;

            try
            {
                // Same pattern as above, with only the quote ID; CategoryAndReason stays null if
                // this call throws.
                var data = RemoteDataAccess.GetLatestDiscountReasonCategoryAndReason(param.QuoteID, Configuration.BraberenConnectionString);

                response.CategoryAndReason = data;
                response.ServiceReturnCode = ReturnCodes.Success;
            }
            catch (Exception exception)
            {
                response.ServiceReturnCode = ReturnCodes.EXCEPTION;
                response.ReturnCodeDetails = exception.Message;
            }

            return response;
        }

        public SaveDiscountReasonResponse SaveDiscountReason(SaveDiscountReasonParameters param)
        {
            SaveDiscountReasonResponse response = new SaveDiscountReasonResponse();
            response.ServiceReturnCode = ReturnCodes.NONE;

            try
            {
                // Arguments are positional: the four doubles and the three Guids must stay in this
                // order, because swapped values of the same type would still compile.
                RemoteDataAccess.SaveDiscountReason(param.QuoteID, param.LineItemID, param.DiscountReasonCategory, param.DiscountReason, param.DiscountUser, param.PreEditPrice, param.PostEditPrice, param.BeforeQuoteDiscount, param.AfterQuoteDiscount, Configuration.BraberenConnectionString);
                response.ServiceReturnCode = ReturnCodes.Success;
            }
            catch (Exception exception)
            {
                response.ServiceReturnCode = ReturnCodes.EXCEPTION;
                response.ReturnCodeDetails = exception.Message;
            }

            return response;
        }

        public GetClientSalesTerritoryResponse GetClientSalesTerritory(GetClientSalesTerritoryParameter param)
        {
            GetClientSalesTerritoryResponse response = new GetClientSalesTerritoryResponse();
            response.ServiceReturnCode = ReturnCodes.NONE;

            try
            {
                // Unlike the other operations, this one calls GetClientSalesTerritory on a new
                // TelreRex.RemoteDataAccess instance, and the connection string comes first in its
                // arguments.
                var strSalesTerritory = new TelreRex.RemoteDataAccess().GetClientSalesTerritory(Configuration.BraberenConnectionString, param.ClientID);

                response.SalesTerritory = strSalesTerritory;
                response.ServiceReturnCode = ReturnCodes.Success;
            }
            catch (Exception exception)
            {
                response.ServiceReturnCode = ReturnCodes.EXCEPTION;
                response.ReturnCodeDetails = exception.Message;
            }

            return response;
        }

        public GetDiscountResponse GetDiscounts(GetDiscountParameters param)
        {
            GetDiscountResponse response = new GetDiscountResponse();
            response.ServiceReturnCode = ReturnCodes.NONE;

            try
            {
                // Connection string first, then the integration ID; Discounts stays null when the
                // call throws.
                var discounts = RemoteDataAccess.GetDiscounts(Configuration.BraberenConnectionString, param.IntegrationID);
                response.Discounts = discounts;
                response.ServiceReturnCode = ReturnCodes.Success;
            }
            catch (Exception exception)
            {
                response.ServiceReturnCode = ReturnCodes.EXCEPTION;
                response.ReturnCodeDetails = exception.Message;
            }

            return response;
        }

        public IsExistingDiscountResponse IsExistingDiscount(IsExistingDiscountParameters param)
        {
            IsExistingDiscountResponse response = new IsExistingDiscountResponse();
            response.ServiceReturnCode = ReturnCodes.NONE;

            try
            {
                var isExisting = RemoteDataAccess.IsExistingDiscount(Configuration.BraberenConnectionString, param.IntegrationID, param.DiscountName);
                // IsExisting defaults to false, so a false value means not found only when the
                // code is Success.
                response.IsExisting = isExisting;
                response.ServiceReturnCode = ReturnCodes.Success;
            }
            catch (Exception exception)
            {
                response.ServiceReturnCode = ReturnCodes.EXCEPTION;
                response.ReturnCodeDetails = exception.Message;
            }

            return response;
        }
    }
}
