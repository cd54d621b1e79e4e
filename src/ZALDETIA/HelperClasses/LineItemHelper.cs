/*
 * Sets ship dates on quote line items at three scopes (the whole quote, one master, or one line
 * found by ID), and every scope ends in the private overload. That overload skips managed
 * accessories and copies the date to child lines, holding back screens when the client releases
 * them. GenerateNewLineItemIDs separately reassigns IDs recursively through a line tree.
 */
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using System;
using System.Collections.Generic;

namespace ZALDETIA.HelperClasses
{
	public static class LineItemHelper
	{
        /// <summary>
        /// Canceled lines are skipped. With the shipping calendar on, only lines made at the
        /// quote's shipping branch receive the date.
        /// </summary>
        public static void SetLineItemShipDate(clsQuotation quote, clsLineItemMaster lim, clsApplicationObject appObject, DateTime date)
        {
            foreach (clsLineItem lineItem in lim.LineItems)
            {
                if (lineItem.productionStatus != ProductionStatus.Canceled)
                { //Keep from changing ship date when we have sku 'holes.
                    if (!appObject.AppConfig.UseShippingCalendar || lineItem.ManufacturingBranchID == quote.ShippingBranchID)
                    {
                        LineItemHelper.SetLineItemShipDate(quote, appObject, lineItem, date);
                    }
                }
            }
        }

        public static void SetLineItemShipDate(clsQuotation quote, clsApplicationObject appObject, DateTime date)
        {
            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                LineItemHelper.SetLineItemShipDate(quote, lim, appObject, date);
            }
        }

        /// <summary>
        /// Searches only the top-level lines of each master. Returns false only when the matching
        /// line is a managed accessory, whose date is left unchanged; it returns true when the date
        /// is set or when no line matches.
        /// </summary>
        public static bool SetLineItemShipDate(clsQuotation quote, clsApplicationObject appObject, Guid lineItemID, DateTime date)
        {
            bool manualShipDate = true;
            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                foreach (clsLineItem lineItem in lim.LineItems)
                {
                    if (lineItem.LineItemID == lineItemID)
                    {
                        LineItemHelper.SetLineItemShipDate(quote, appObject, lineItem, date);
                        return !lineItem.IsManagedAccessory;
                    }
                }
            }
            return manualShipDate;
        }

        /// <summary>
        /// Children get the date unless they are screens and the client's ReleaseScreensOption is
        /// anything other than DoNotReleaseScreens. Missing client info counts as
        /// DoNotReleaseScreens.
        /// </summary>
        private static void SetLineItemShipDate(clsQuotation quote, clsApplicationObject appObject, clsLineItem lineItem, DateTime date)
        {
            if (!lineItem.IsManagedAccessory)
            {
                lineItem.ShipDate = date;
                foreach (clsLineItem lineItem2 in lineItem.LineItems)
                {
                    var client = appObject.DataAccess.GetConfiguratorClientInfo(quote.ClientID);
                    bool releaseScreensOption = (client?.ReleaseScreensOption ?? ScreenSetting.DoNotReleaseScreens) != ScreenSetting.DoNotReleaseScreens;
                    if (!lineItem2.IsScreen || !releaseScreensOption)
                    {
                        lineItem2.ShipDate = date;
                    }
                }
            }
        }

        /// <summary>
        /// Works depth-first. Each line whose ID is listed gets a new Guid, and its old ID is kept
        /// in OriginalLineItemID. For example, an unlisted parent with one listed child keeps its
        /// own ID, and the call returns true.
        /// </summary>
        public static bool GenerateNewLineItemIDs(clsLineItem LI, List<Guid> LineItemIDsToRegenerate)
        {
            var oldId = LI.LineItemID;
            bool bGenerated = false;

            if (LineItemIDsToRegenerate.Contains(oldId))
            {
                LI.LineItemID = Guid.NewGuid();
                LI.OriginalLineItemID = oldId;
                bGenerated = true;
            }

            if (LI.LineItems != null)
            {
                foreach (clsLineItem ChildLI in LI.LineItems)
                {
                    // Using |= lets the recursion visit every child even after one has already
                    // returned true.
                    bGenerated |= LineItemHelper.GenerateNewLineItemIDs(ChildLI, LineItemIDsToRegenerate);
                }
            }
            return bGenerated;
        }
	}
}
