using System;
using System.Collections.Generic;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.DealerVendor;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.IDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;


namespace ZALDETIA.HelperClasses
{
    /// <summary>
    /// Helper class for Service Order Quotes
    /// </summary>
    public static class QuoteServiceOrderHelper
    {
        /// <summary>
        /// Helper method to set the "BrandsAllowed" and "Locks" lines
        /// for the "Service Order" based on current user's Brand Filter setting.  This needs to occur
        /// in both the "Create Service Order" and "Update Service Order" flows.  This extra filtering
        /// is necessary for the "Service Bulletins" to work correctly/properly.
        /// </summary>
        /// <param name="AppObject">The current clsApplicationObject</param>
        /// <param name="oQuote">The Service Order Quote to apply the Brand Filter on</param>
        public static void ApplyBrandFiltering(clsApplicationObject AppObject, clsQuotation oQuote)
        {
            if (oQuote != null && AppObject.AppConfig.BrandFilter != BrandFilterType.bfNone)
            {
                // Only runs when a brand filter is configured; a null quote is ignored.
                ZALDETIA.IDataAccess.IDataAccess IDA = AppObject.DataAccess;
                // Get the Service Order's "BrandsAllowed"
                oQuote.BrandsAllowed = IDA.GetBrandsAllowed(AppObject.AppConfig.BrandFilter,
                    AppObject.User.UserID, oQuote.ClientID, false);
                // FYI: Note that we need to know if "Lock" OR "Hidden" bfFilterTypes checked so
                //      we can run the "Lock All" Brand Filtering.
                if (AppObject.AppConfig.BrandFilter != BrandFilterType.bfFilter)
                {
                    // Plain filter mode only limits the brands allowed; every other mode also
                    // locks lines whose brand is not in the user's brand list.
                    oQuote.LockLinesWithDisallowedBrands(AppObject.User.BrandIDs);
                }
            }
        }

        /// <summary>
        /// This helper methods workds to make sure we have the correct LineItem OR LineItemMaster for the actual Service Line
        /// depending on appconfig UniqueMinorLineNumber setting and the line's UserContext
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static clsLineItem GetOrCreateServiceLineFromLineItemMaster(GetOrCreateServiceLineFromLineItemMasterParameters parameters)
        {
            clsLineItem serviceLine = null;
            // Scans every line of the master: the last OtherCharge line found is remembered, but
            // the loop stops early at the first OtherCharge line owned by the current user's
            // context, so a user's own charge line wins over another user's.
            for (int lineIndex = 0; lineIndex < parameters.LineItemMaster.LineItems.Count; lineIndex++)
            {
                clsLineItem curLine = parameters.LineItemMaster.LineItems[lineIndex];
                if (curLine.ConfiguratorType == ConfiguratorTypes.OtherCharge)
                {
                    serviceLine = parameters.LineItemMaster.LineItems[lineIndex];
                    if (curLine.UserContext == parameters.AppObject.User.UserContext)
                    {
                        break;
                    }
                }
            }

            // No OtherCharge line exists on this master, so a new one is built; it is not added to
            // the master here, and the caller is expected to add it when EditTypeReturn is
            // eNewServiceLine.
            if (serviceLine == null)
            {
                serviceLine = new clsLineItem();
                serviceLine.ConfiguratorType = ConfiguratorTypes.OtherCharge;
                // With unique minor line numbers the number comes from the quote-wide sequence;
                // otherwise it is one past the master's highest minor number, e.g. minors 1, 2 and
                // 5 give 6.
                if (parameters.AppObject.AppConfig.UniqueMinorLineNumber)
                {
                    serviceLine.Number = parameters.Quote.NextLineItemNumber;
                }
                else
                {
                    serviceLine.Number = parameters.LineItemMaster.GreatestMinorNumber + 1;
                }

                // The charge line follows the master's quantity and carries no packing charge.
                serviceLine.Quantity = parameters.LineItemMaster.Quantity;
                serviceLine.PackingCharge = 0;
                serviceLine.UserContext = parameters.AppObject.User.UserContext;

                parameters.EditTypeReturn = ServiceLineEditTypes.eNewServiceLine;
            }
            else
            {
                // An existing OtherCharge line was reused, possibly one owned by another user's
                // context when none matched the current one.
                parameters.EditTypeReturn = ServiceLineEditTypes.eCreateServiceOrderFromService;
            }
            return serviceLine;
        }

        /// <summary>
        /// Helper Method for updating the warranties for Service Order Quotes
        /// </summary>
        /// <param name="AppObject"></param>
        /// <param name="ParentQuote"></param>
        /// <param name="ChildQuote"></param>
        /// <param name="ProgrammingPoints"></param>
        public static bool UpdateWarrantiesForServiceOrderQuotes(clsApplicationObject AppObject, clsQuotation ParentQuote, clsQuotation ChildQuote, AProgrammingPoints ProgrammingPoints)
        {
            //BEGIN Update warranties

            // Update the warranty of the quote itself
            UpdateLineItemWarrantiesData uwpArgs = new UpdateLineItemWarrantiesData(null, AppObject, ParentQuote, null, WarrantyUpdateContext.COPY_PROD_WARR);
            // The first update runs against the parent quote with no line or master; its result
            // seeds the overall success flag that the per-line updates below are ANDed into.
            bool lWarrantyUpdateSucceeded = ProgrammingPoints.UpdateAllLineItemWarranties(uwpArgs);

            // Now update warranties of all of the lines
            for (int lineItemMasterIndex = 0; lineItemMasterIndex < ChildQuote.LineItemMasters.Count; lineItemMasterIndex++)
            {
                clsLineItemMaster curServiceLineItemMaster = ChildQuote.LineItemMasters[lineItemMasterIndex];
                for (int lineItemIndex = 0; lineItemIndex < curServiceLineItemMaster.LineItems.Count; lineItemIndex++)
                {
                    clsLineItem curServiceLineItem = curServiceLineItemMaster.LineItems[lineItemIndex];

                    // We only need to do this if the warranties for this line item have been set.
                    // In theory there should be a warranty for all lines.   But we are going to play
                    // it safe and only do this if there are some greater than 0.
                    if (curServiceLineItem.Warranties != null
                        && curServiceLineItem.Warranties.Count > 0)
                    {

                        // Each child line is mapped back to its source master and source line on
                        // the parent quote, so the warranty date is computed from the original
                        // quoted line.
                        clsLineItemMaster serviceParentLineItemMaster = ParentQuote.GetLineItemMaster(curServiceLineItemMaster.SourceLineItemMaster);
                        UpdateLineItemWarrantiesData curArgs = new UpdateLineItemWarrantiesData(serviceParentLineItemMaster.GetLineItem(curServiceLineItem.SourceLineItem), AppObject, ParentQuote, serviceParentLineItemMaster);
                        // The programming point is supposed to set the correct date in this out parameter.
                        DateTime warrantyDate = DateTime.Today;
                        // If no date can be determined for any line, the whole update reports
                        // failure, but the remaining lines are still processed.
                        if (ProgrammingPoints.GetWarrantyDate(curArgs, out warrantyDate))
                        {
                            uwpArgs = new UpdateLineItemWarrantiesData(curServiceLineItem, AppObject, ChildQuote, curServiceLineItemMaster);
                            uwpArgs.SetWarrantyDate(warrantyDate);
                            // The &= keeps a single failed line update from being masked by later
                            // successes.
                            lWarrantyUpdateSucceeded &= ProgrammingPoints.UpdateLineItemWarranties(uwpArgs);
                        }
                        else
                        {
                            lWarrantyUpdateSucceeded = false;
                        }
                    }
                }
            }

            return lWarrantyUpdateSucceeded;
            //END Update warranties
        }

        /// <summary>
        /// Standardized BeforeServiceOrderSave for all clients... calls programming point
        /// </summary>
        /// <param name="Param">Programming point parameter being sent to BeforeServiceOrderSave</param>
        /// <param name="ProgrammingPoints">ProgramminPoint to call</param>
        /// <returns>Returns bool defining if the programming point succeeds</returns>
        public static bool BeforeServiceOrderSave(ZALDETIA.ParadigmPlus.ProgrammingPoints.CreateServiceOrderInfo Param, AProgrammingPoints ProgrammingPoints)
        {
            // Numbering applies only when standard child quote numbering is enabled; otherwise the
            // child quote is passed to the programming point untouched.
            if (Param.AppObject.AppConfig.EnableStandardChildQuoteNumbering)
            {
                if (Param.ChildQuote != null)
                {
                    Param.ChildQuote.PONumber = string.Empty;
                }

                // A number is assigned only when the network is available and both quotes exist,
                // so an offline save keeps an empty UserQuoteNumber and leaves numbering to the
                // programming point.
                if (Param.ChildQuote != null && Param.ParentQuote != null && Param.AppObject.NetworkIsAvailable)
                {
                    // An existing user quote number is kept, so calling this again for the same
                    // child quote does not consume another number.
                    if (string.IsNullOrEmpty(Param.ChildQuote.UserQuoteNumber))
                    {
                        Param.ChildQuote.UserQuoteNumber = ProgrammingPoints.GetNextChildQuoteNumber(Param.AppObject, Param.ParentQuoteID);
                    }
                }
            }

            return ProgrammingPoints.BeforeServiceOrderSave(Param);
        }

        /// <summary>
        /// Helper to define standard BeforeTemplateOptionSave behaviour for all clients
        /// </summary>
        /// <param name="Param">Programming point parameter for call to BeforeTemplateOptionSave</param>
        /// <param name="ProgrammingPoints">ProgramminPoint to call</param>
        /// <returns>Returns bool defining if the programming point succeeds</returns>
        public static bool BeforeTemplateOptionSave(ContractAdjustmentInfo Param, AProgrammingPoints ProgrammingPoints)
        {
            if (Param.ChildQuote != null)
            {
                Param.ChildQuote.PONumber = string.Empty;
            }

            if (Param.ChildQuote != null && Param.QuoteToAdjust != null && Param.AppObject.NetworkIsAvailable)
            {
                if (string.IsNullOrEmpty(Param.ChildQuote.UserQuoteNumber))
                {
                    Param.ChildQuote.UserQuoteNumber = ProgrammingPoints.GetNextChildQuoteNumber(Param.AppObject, Param.QuoteToAdjust.QuotationID);
                }
            }

            return ProgrammingPoints.BeforeTemplateOptionSave(Param);
        }

        /// <summary>
        /// Support for pricing a service order... checks if system is configured for service orders
        /// and if user should have access (isManufacturer, or ServiceOrderAllowExternalUsers)...
        /// checks if user has SecurityFlag
        /// </summary>
        /// <param name="appObject">application object to reference for config, user, and security settings</param>
        /// <returns>True if user should have access to pricing a service order</returns>
        public static bool AllowServiceOrders(clsApplicationObject appObject)
        {
            // Access requires service orders to be enabled, the user to be a manufacturer or
            // external users to be allowed, and the user not to hold the ServiceOrderNotAllowed
            // security flag.
            return (appObject.AppConfig.ServiceOrderEnabled &&
                (appObject.User.Manufacturer ||
                appObject.AppConfig.ServiceOrderAllowExternalUsers) &&
                !appObject.User.ValidateSecurity("ServiceOrderNotAllowed"));
        }

        /// <summary>
        /// Updates the new service Quote() 
        /// - changes the quote type to be Service Order
        /// - Clears our zero quantity line item masters - removes the data
        /// - For all LineItemMasters removes zero quantity line items, sets the quantity of each master to the quantity of its first line item and re-adds its service line
        /// - Removes all zero quantity line item masters 
        /// - Removes all line item masters with no line items
        /// </summary>
        public static void UpdateNewServiceOrderAfterLineSelection(clsQuotation childQuote, Dictionary<Guid, clsLineItem> serviceLIs, List<clsLineItemMaster> serviceLIMs)
        {
            childQuote.ChildType = ChildQuoteTypes.ServiceOrder;
            childQuote.IsAlternateQuote = false;

            // Masters with zero quantity are cleared first, so only remaining masters have their
            // zero-quantity lines removed below.
            childQuote.ClearZeroQuantityLineItemMasters();

            foreach (clsLineItemMaster lim in (System.Collections.ArrayList)childQuote.LineItemMasters)
            {
                lim.RemoveZeroQuantityLineItems();

                if (lim.LineItems.Count != 0)
                {
                    // After zero-quantity lines are dropped, the master takes the quantity of its
                    // first remaining line.
                    lim.Quantity = lim.LineItems[0].Quantity;

                    clsLineItem serviceLI = null;
                    // The service line for this master, keyed by LineItemMasterID, is added back
                    // after the zero-quantity cleanup so it is not lost with the adjusted lines.
                    if (serviceLIs != null
                        && serviceLIs.TryGetValue(lim.LineItemMasterID, out serviceLI))
                    {
                        // need to be readded because they are part of the adjusted LIM
                        lim.AddLineItem(serviceLI);
                    }
                }
            }

            // This runs after the quantities are reset from the lines, so masters whose quantity
            // became zero are removed here.
            childQuote.RemoveZeroQuantityLineItemMasters();

            // Removed any LIM in case there are no line items left in any
            childQuote.RemoveLineItemMastersWithNoLineItems();

            // Add any new service LIM to quote
            if (serviceLIMs != null)
            {
                // add the service line item masters to the quote
                foreach (clsLineItemMaster lim in serviceLIMs)
                {
                    // New service masters are added only after all the removals, so they are never
                    // filtered by the zero-quantity or empty-master cleanup.
                    childQuote.AddLineItemMaster(lim);
                }
            }

            // Renumbering follows every add and remove, so master numbers stay consecutive.
            childQuote.ResetLineItemMasterNumber();

            foreach (clsLineItemMaster lim in childQuote)
            {
                foreach (clsLineItem li in lim.LineItems)
                {
                    // Every line on the service order is unlocked, including lines locked earlier
                    // by brand filtering.
                    li.IsLocked = false;
                }
            }
        }

        /// <summary>
        /// Updates the Stop Type and zeros out prices on pricing when line item is DMS service order line
        /// </summary>
        /// <param name="quote">Quote created from the after line selection in service order</param>
        /// <param name="appObject">Used to get the vendor and to determine if it's DMS</param>
        /// <param name="linesNeedingStopType">Only set stop type to substitution on lines in the list, if null all lines are set</param>
        public static void UpdateNewServiceOrderLinesAfterPKUpdate(clsQuotation quote, clsApplicationObject appObject, List<Guid> linesNeedingStopType)
        {
            foreach (clsLineItemMaster curLIM in (System.Collections.ArrayList)quote.LineItemMasters)
            {
                // A null list means every master is eligible for the stop type change.
                if (linesNeedingStopType == null || linesNeedingStopType.Contains(curLIM.LineItemMasterID))
                {
                    // Masters whose first line is a Template line, and masters with no lines, keep
                    // their stop type.
                    if ((curLIM.LineItems.Count >= 1) && curLIM.LineItems[0].ConfiguratorType != ConfiguratorTypes.Template)
                    {
                        curLIM.StopType = StopTypeEnum.stSubstitution;
                    }
                }

                // Is the line a DMS service order line?  If so, zero out prices
                if (curLIM.DealerVendor.VendorID > 0)
                {
                    int tmpVendorID = curLIM.DealerVendor.VendorID;
                    if (appObject.VendorDefinitionList.GetVendor(tmpVendorID).Type == DealerVendorType.DMS)
                    {
                        // Prices on DMS vendor lines are zeroed and locked on all three levels so
                        // repricing does not overwrite them.
                        curLIM.DMSServicePlaceholder = true;

                        foreach (clsLineItem curLI in curLIM.LineItems)
                        {
                            curLI.ManufacturerPrice = 0;
                            curLI.ManufacturerExtendedPrice = 0;
                            curLI.ManufacturerPricingLocked = true;

                            curLI.DealerPrice = 0;
                            curLI.DealerExtendedPrice = 0;
                            curLI.DealerPriceLocked = true;

                            curLI.CustomerPrice = 0;
                            curLI.CustomerExtendedPrice = 0;
                            curLI.CustomerPriceLocked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parameters for GetOrCreateServiceLineFromLineItemMaster
        /// </summary>
        public class GetOrCreateServiceLineFromLineItemMasterParameters
        {
            public clsApplicationObject AppObject { get; set; }

            public clsQuotation Quote { get; set; }

            public clsLineItemMaster LineItemMaster { get; set; }

            public ServiceLineEditTypes EditTypeReturn { get; set; }
        }
    }
}
