/*
 * Decides whether the submit-to-engineering workflow is offered and whether a given quote may be
 * sent to engineering now. It also prepares the quote's special-order lines just before sending.
 * QuoteCanBeEngineeredProactive first rules out locked, skeleton or unsaveable quotes. It then
 * applies per-status rights and HaveEngineerQuotes, and finally a veto for canceled engineering
 * lines. ResetSpecialOrderDataBeforeSendingToEngineering first assigns a status to unapproved
 * special-order lines, in either dynamic or standard form. It then clears unapproved changes and
 * stamps each affected master with the current time.
 */
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ProgrammingPoints;
using System.Linq;

namespace ZALDETIA.HelperClasses
{
    public class SubmitEngineeringHelper
    {
        private const string ModifyReadOnlyQuotes = "ModifyReadOnlyQuotes";
        private const string CannotSaveQuotes = "CannotSaveQuotes";
        private const string ReOrderQuote = "ReOrderQuote";
        private const string EngineerQuote = "EngineerQuote";

        public static bool ShowSubmitEngineeringWorkflow(clsApplicationObject appObject)
        {
            return appObject.AppConfig.SpecialOrder && appObject.User.ValidateSecurity(EngineerQuote);
        }

        public static bool QuoteCanBeEngineeredProactive(clsApplicationObject appObject, clsQuotation quote, bool applicationDisabled, OpenedLockStatus openedLockStatus)
        {
            bool canEngineer;

            if (quote == null)
            {
                canEngineer = false;
            }
            else
            {
                // Because && binds tighter than ||, a quote is blocked when it is read-only or
                // locked by another user and the user lacks ModifyReadOnlyQuotes. It is also
                // blocked when it is a skeleton quote, or when the user has CannotSaveQuotes.
                if ((quote.ReadOnly || openedLockStatus == OpenedLockStatus.LockedByOther) && !appObject.User.ValidateSecurity(ModifyReadOnlyQuotes)
                    || quote.Status == QuoteStatus.SkeletonQuote || appObject.User.ValidateSecurity(CannotSaveQuotes))
                {
                    canEngineer = false;
                }
                else
                {
                    // Starts as false, so a disabled application, a quote with no masters, or any
                    // status not listed below (such as ConfirmationSent) leaves it false.
                    canEngineer = false;

                    if (!applicationDisabled && quote.LineItemMasters.Count > 0)
                    {
                        switch (quote.Status)
                        {
                            case QuoteStatus.InProcess:
                                canEngineer = HaveEngineerQuotes(quote);
                                break;

                            case QuoteStatus.Certified:
                            case QuoteStatus.ContractPending:
                            case QuoteStatus.Booked:
                                canEngineer = HaveEngineerQuotes(quote);
                                break;

                            // Held and Stock quotes also need a status-specific right before any
                            // engineering lines are considered.
                            case QuoteStatus.Held:
                                if (appObject.User.ValidateSecurity("CanReleaseHeldOrders") || appObject.User.ValidateSecurity("CanEditHeldOrders"))
                                {
                                    canEngineer = HaveEngineerQuotes(quote);
                                }
                                break;

                            case QuoteStatus.Stock:
                                if (appObject.User.ValidateSecurity(ReOrderQuote))
                                {
                                    canEngineer = HaveEngineerQuotes(quote);
                                }
                                break;
                        }
                    }
                }
                // This runs after every branch for a non-null quote and can only turn the result
                // to false. Unless config allows re-engineering canceled lines, any canceled
                // engineering line blocks submission.
                if (!appObject.AppConfig.AllowReEngineerCanceledLines)
                {
                    if (SubmitOrderHelper.QuoteHasCanceledEngineeringLines(quote, appObject))
                    {
                        canEngineer = false;
                    }
                }
            }

            return canEngineer;
        }

        /// <summary>
        /// Quote-level special-order flags return true at once. Otherwise it looks at each master's
        /// top-level lines and their direct children only, and returns true at the first
        /// special-order unit found.
        /// </summary>
        public static bool HaveEngineerQuotes(clsQuotation quote)
        {
            bool haveEngineerQuotes = false;

            if (quote.SpecialOrderQuote || quote.SpecialOrderUserRequestedReview)
            {
                return true;
            }

            foreach (clsLineItemMaster lim in quote)
            {
                foreach (clsLineItem li in lim.LineItems)
                {
                    if (li.SpecialOrderUnit || HaveEngineerLines(li))
                    {
                        return true;
                    }
                }
            }

            return haveEngineerQuotes;
        }

        /// <summary>
        /// Checks only the direct children of lineItem. Deeper descendants are not searched.
        /// </summary>
        public static bool HaveEngineerLines(clsLineItem lineItem)
        {
            foreach (clsLineItem li in lineItem.LineItems)
            {
                if (li.SpecialOrderUnit)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Statuses are assigned before changes are cleared. Each master then gets its own
        /// resetLastEngineeringTime flag, so only masters holding an unapproved, incomplete
        /// special-order line get LastEngineeringTime set to now.
        /// </summary>
        public static void ResetSpecialOrderDataBeforeSendingToEngineering(clsApplicationObject appObject, clsQuotation quote)
        {
            if (appObject.AppConfig.UseDynamicSpecialOrderStatus)
            {
                ResetSpecialOrderFlagForDynamicStatuses(appObject, quote);
            }
            else
            {
                ResetSpecialOrderFlagForStandardStatuses(quote, SpecialOrderStatus.NeedForEngineering);
            }

            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                bool resetLastEngineeringTime = false;

                ResetSpecialOrderChangesNotApproved(appObject, lim.LineItems.OfType<clsLineItem>(), ref resetLastEngineeringTime);

                if (resetLastEngineeringTime)
                {
                    lim.LastEngineeringTime = System.DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Sets the given status on every unapproved special-order line at every depth, whatever
        /// its current status. The quote overload handles top-level lines, and the line overload
        /// recurses into children.
        /// </summary>
        private static void ResetSpecialOrderFlagForStandardStatuses(clsQuotation quote, SpecialOrderStatus status)
        {
            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                foreach (clsLineItem li in lim.LineItems)
                {
                    if (li.SpecialOrderUnit && !li.SpecialOrderApproval)
                    {
                        li.specialOrderStatus = status;
                    }

                    ResetSpecialOrderFlagForStandardStatuses(li, status);
                }
            }
        }

        private static void ResetSpecialOrderFlagForStandardStatuses(clsLineItem lineItem, SpecialOrderStatus status)
        {
            foreach (clsLineItem li in lineItem.LineItems)
            {
                if (li.SpecialOrderUnit && !li.SpecialOrderApproval)
                {
                    li.specialOrderStatus = status;
                }

                ResetSpecialOrderFlagForStandardStatuses(li, status);
            }
        }

        /// <summary>
        /// Does nothing unless DefaultSpecialOrderStatusUponEngineering is on. The default
        /// line-level status ID is read once and reused for the whole tree.
        /// </summary>
        private static void ResetSpecialOrderFlagForDynamicStatuses(clsApplicationObject appObject, clsQuotation quote)
        {
            if (!appObject.AppConfig.DefaultSpecialOrderStatusUponEngineering)
            {
                return;
            }

            int engineerStatusID = appObject.SpecialOrderStatuses.DefaultStatusID(SpecialOrderTypes.LineLevel);

            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                foreach (clsLineItem li in lim.LineItems)
                {
                    // Only lines whose status ID is 0 are changed, so an unapproved line that
                    // already has a dynamic status keeps it.
                    if (li.SpecialOrderUnit && !li.SpecialOrderApproval && li.SpecialOrderStatusID == 0)
                    {
                        li.SpecialOrderStatusID = engineerStatusID;
                    }

                    ResetSpecialOrderFlagForDynamicStatuses(li, engineerStatusID);
                }
            }
        }

        private static void ResetSpecialOrderFlagForDynamicStatuses(clsLineItem lineItem, int status)
        {
            foreach (clsLineItem li in lineItem.LineItems)
            {
                if (li.SpecialOrderUnit && !li.SpecialOrderApproval && li.SpecialOrderStatusID == 0)
                {
                    li.SpecialOrderStatusID = status;
                }

                ResetSpecialOrderFlagForDynamicStatuses(li, status);
            }
        }

        /// <summary>
        /// The ref flag is shared across the whole recursion and is only ever set to true, so one
        /// qualifying line anywhere under the master triggers the time stamp.
        /// SpecialOrderChangesNotApproved is cleared only when re-engineering canceled lines is
        /// allowed.
        /// </summary>
        private static void ResetSpecialOrderChangesNotApproved(clsApplicationObject appObject, System.Collections.Generic.IEnumerable<clsLineItem> lineItems, ref bool resetLastEngineeringTime)
        {
            foreach (clsLineItem li in lineItems)
            {
                if (li.SpecialOrderUnit && !li.SpecialOrderProcessComplete && !li.SpecialOrderApproval)
                {
                    resetLastEngineeringTime = true;
                    if (appObject.AppConfig.AllowReEngineerCanceledLines)
                    {
                        li.SpecialOrderChangesNotApproved = string.Empty;
                    }
                }

                // Child lines are searched only when workflow tasks are generated for child lines.
                // Otherwise only the lines passed in are examined.
                if (appObject.AppConfig.GenerateWorkflowTasksForLineItemChildLines)
                {
                    ResetSpecialOrderChangesNotApproved(appObject, li.LineItems, ref resetLastEngineeringTime);
                }
            }
        }
    }
}
