/*
 * Rules for special-order lines, which are lines that need engineering. These include who may edit
 * them, whether any still await engineering, what status a quote returns to after engineering, how
 * approval is cleared, and who may work a custom process step. Most methods walk a quote's
 * LineItemMasters and then each master's LineItems, and some walk child LineItems too. Config
 * flags on appObject choose between dynamic status IDs and the fixed SpecialOrderStatus values,
 * and decide whether child lines count. The Engineer security name is shared by the edit check and
 * the step-access checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.ApplicationConfiguration.CustomProcess;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ProgrammingPoints;

namespace ZALDETIA.HelperClasses
{
    public class SpecialOrderHelper
    {
        /// <summary>
        /// Allows editing only when special orders are enabled in config, the user is flagged
        /// Manufacturer, and the user has the Engineer right.
        /// </summary>
        public static bool CanEditSpecialOrderUnit(clsApplicationObject appObject)
        {
            bool b = true;
            // Because & does not short-circuit, ValidateSecurity is called even when an earlier
            // operand is false.
            return b & appObject.AppConfig.SpecialOrder 
                     & appObject.User.Manufacturer 
                     & appObject.User.ValidateSecurity(Engineer);
        }

        /// <summary>
        /// Returns true only if no master in the quote has a top-level special-order line still
        /// waiting. It stops at the first master that has one, and an empty quote gives true.
        /// </summary>
        public static bool NoLinesNeedEngineering(clsApplicationObject appObject,
                                                  clsQuotation quote,
                                                  clsLineItemMaster currentLIM,
                                                  Guid? skipLineItemID = null)
        {
            bool noLinesNeedEngineering = true;

            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                // When a master has the same ID as currentLIM, the caller's currentLIM object is
                // checked in place of the quote's entry. The line skip applies to every master.
                noLinesNeedEngineering = (lim.LineItemMasterID == currentLIM.LineItemMasterID
                                              ? NoLinesNeedEngineering(appObject, currentLIM, skipLineItemID)
                                              : NoLinesNeedEngineering(appObject, lim, skipLineItemID));

                if (!noLinesNeedEngineering)
                {
                    break;
                }
            }

            return noLinesNeedEngineering;
        }

        /// <summary>
        /// Returns false at the first top-level special-order line, other than skipLineItemID, that
        /// is still open or whose approval has expired. Child lines are not examined.
        /// </summary>
        public static bool NoLinesNeedEngineering(clsApplicationObject appObject, 
                                                  clsLineItemMaster lineItemMaster, 
                                                  Guid? skipLineItemID = null)
        {
            foreach (clsLineItem li in lineItemMaster.LineItems)
            {
                if (li.SpecialOrderUnit)
                {
                    if (skipLineItemID == null || li.LineItemID != skipLineItemID.GetValueOrDefault())
                    {
                        // In dynamic mode, a line is open when its status ID is not the "Error"
                        // status and its special-order process is not complete. The child-line
                        // config flag is passed on to that completion check.
                        if (appObject.AppConfig.UseDynamicSpecialOrderStatus)
                        {
                            if (li.SpecialOrderStatusID != appObject.SpecialOrderStatuses.FindSpecialOrderID("Error") 
                                && !li.IsSpecialOrderProcessComplete(appObject.AppConfig.GenerateWorkflowTasksForLineItemChildLines))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // In standard mode, a line is open when it is neither Error nor
                            // Finished and not canceled, and its master has a LastEngineeringTime.
                            // A master never sent to engineering (MinValue) makes none of its
                            // lines count as open here.
                            if (li.specialOrderStatus != SpecialOrderStatus.Error
                                && li.specialOrderStatus != SpecialOrderStatus.Finished
                                && lineItemMaster.LastEngineeringTime != DateTime.MinValue
                                && li.Canceled != CanceledStatus.True)
                            {
                                return false;
                            }
                        }
                        // The expiry test runs in both modes. An expire date of today already
                        // counts as expired because of <=, while MinValue means no expiry.
                        if (li.SpecialOrderApproval)
                        {
                            if (li.SpecialOrderExpireDate != DateTime.MinValue && li.SpecialOrderExpireDate <= DateTime.Today)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Posts the engineering-finished message only while the status is still ConfirmationSent,
        /// so it must run before the status is reassigned below. When RemoteDataAccessSQL is null,
        /// no message is sent.
        /// </summary>
        public static void UpdateQuoteAfterEngineering(clsQuotation quote, clsApplicationObject appObject)
        {
            if (quote.Status == QuoteStatus.ConfirmationSent && appObject.RemoteDataAccessSQL != null)
            {
                appObject.RemoteDataAccessSQL.PostEngineeringFinishedMessage(quote);
            }

            // Status is chosen by the first match in this order: first order date, booked,
            // contract date, certified, else InProcess. For example, a quote with both a contract
            // date and WasBooked becomes Booked.
            if (quote.FirstOrderDate != DateTime.MinValue)
            {
                quote.Status = QuoteStatus.Stock;
            }
            else if (quote.WasBooked)
            {
                quote.Status = QuoteStatus.Booked;
            }
            else if (quote.ContractDate != DateTime.MinValue)
            {
                quote.Status = QuoteStatus.ContractPending;
            }
            else if (Convert.ToBoolean(quote.WasCertified))
            {
                quote.Status = QuoteStatus.Certified;
            }
            else
            {
                quote.Status = QuoteStatus.InProcess;
            }
        }
        
        /// <summary>
        /// Security name checked by CanEditSpecialOrderUnit and both UserHasAccessToStep overloads.
        /// </summary>
        private const string Engineer = "Engineer";

        /// <summary>
        /// The quote-level flags SpecialOrderQuote and SpecialOrderUserRequestedReview count as
        /// engineering even with no special-order lines. Otherwise the lines decide, with
        /// checkChildLines passed to each line's IsSpecialOrderUnit.
        /// </summary>
        public static bool QuoteHasEngineering(clsQuotation quote, bool checkChildLines = false)
        {
            if (quote.SpecialOrderQuote)
            {
                return true;
            }

            if (quote.SpecialOrderUserRequestedReview)
            {
                return true;
            }

            return QuoteHasEngineeringLines(quote, checkChildLines);
        }

        public static bool QuoteHasEngineeringLines(clsQuotation quote, bool checkChildLines = false)
        {
            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                if (LineHasEngineering(lim, checkChildLines))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool LineHasEngineering(clsLineItemMaster lim, bool checkChildLines = false)
        {
            foreach (clsLineItem lineItem in lim.LineItems)
            {
                if (lineItem.IsSpecialOrderUnit(checkChildLines))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A master counts as in engineering only if all of these hold: the quote is
        /// ConfirmationSent, a line or child line is a special-order unit, and the master's
        /// LastEngineeringTime is set and not later than quote.EngineeringDate.
        /// </summary>
        public static bool LineIsInEngineering(clsLineItemMaster lim, clsQuotation quote)
        {
            return quote.Status == QuoteStatus.ConfirmationSent
                   && LineHasEngineering(lim, true)
                   && lim.LastEngineeringTime != DateTime.MinValue
                   && lim.LastEngineeringTime <= quote.EngineeringDate;
        }

        /// <summary>
        /// Applies the single-line overload to each top-level line of the master, and passes
        /// includeChildLines through.
        /// </summary>
        public static void RemoveSpecialOrderApproval(clsLineItemMaster lim, clsQuotation quote, clsApplicationObject appObject, bool includeChildLines = false)
        {
            foreach (clsLineItem li in lim.LineItems)
            {
                RemoveSpecialOrderApproval(li, quote, appObject, includeChildLines);
            }
        }

        /// <summary>
        /// Clears approval and completion. It then puts the line back to its starting special-order
        /// state, removes the line's custom-process workflow tasks when that feature is on, and
        /// optionally repeats all of this for the child lines.
        /// </summary>
        public static void RemoveSpecialOrderApproval(clsLineItem line, clsQuotation quote, clsApplicationObject appObject, bool includeChildLines = false)
        {
            line.SpecialOrderApproval = false;
            line.SpecialOrderProcessComplete = false;

            // A special-order unit goes back to NeedForEngineering. With dynamic statuses, its
            // status ID becomes the default line-level status, and otherwise it becomes 0. Any
            // other line is reset to None with ID 0.
            if(line.SpecialOrderUnit)
            {
                line.specialOrderStatus = SpecialOrderStatus.NeedForEngineering;
                if (appObject.AppConfig.UseDynamicSpecialOrderStatus)
                {
                    SpecialOrderStatusList specialOrderStatuses;
                    // The status list comes from appObject when local data access exists, and
                    // otherwise from the remote SQL access.
                    if (appObject.LocalDataAccess != null)
                    {
                        specialOrderStatuses = appObject.SpecialOrderStatuses;
                    }
                    else
                    {
                        specialOrderStatuses = appObject.RemoteDataAccessSQL.GetSpecialOrderStatuses();
                    }
                    line.SpecialOrderStatusID = specialOrderStatuses.DefaultStatusID(SpecialOrderTypes.LineLevel);
                }
                else
                {
                    line.SpecialOrderStatusID = 0;
                }
            }
            else
            {
                line.specialOrderStatus = SpecialOrderStatus.None;
                line.SpecialOrderStatusID = 0;
            }

            if (appObject.AppConfig.EnableCustomProcessWF)
            {
                QuoteWFInfo.RemoveAllCustomProcessTasksForLine(quote.QuoteWFInfo, line.LineItemID);
            }

            // The same includeChildLines value is passed on, so the reset reaches every depth of
            // the subtree.
            if (includeChildLines)
            {
                foreach (clsLineItem childLine in line.LineItems)
                {
                    RemoveSpecialOrderApproval(childLine, quote, appObject, includeChildLines);
                }
            }
        }

        /// <summary>
        /// True when any line in any master is both a special-order unit and approved. The master
        /// and line overloads return false for null, but this overload does not check quote for
        /// null.
        /// </summary>
        public static bool HasApprovedSpecialOrderLine(clsQuotation quote, clsApplicationObject appObject)
        {
            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                if (HasApprovedSpecialOrderLine(lim, appObject))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasApprovedSpecialOrderLine(clsLineItemMaster lim, clsApplicationObject appObject)
        {
            if (lim != null)
            {
                foreach (clsLineItem lineItem in lim.LineItems)
                {
                    if (HasApprovedSpecialOrderLine(lineItem, appObject))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool HasApprovedSpecialOrderLine(clsLineItem lineItem, clsApplicationObject appObject)
        {
            if (lineItem != null)
            {
                // Both checks receive the GenerateWorkflowTasksForLineItemChildLines setting, so
                // child lines count only when that config flag is on.
                if (lineItem.IsSpecialOrderUnit(appObject.AppConfig.GenerateWorkflowTasksForLineItemChildLines)
                    && lineItem.IsSpecialOrderApproved(appObject.AppConfig.GenerateWorkflowTasksForLineItemChildLines))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null step grants no access. Because &amp;&amp; binds tighter than ||, access is
        /// granted when the step uses the engineer group and the user has the Engineer right, or
        /// when the user is listed in step.Users.
        /// </summary>
        public static bool UserHasAccessToStep(clsApplicationObject appObject, CustomProcessStep step)
        {
            bool userHasAccess = step != null;

            if (userHasAccess)
            {
                // Users holds hash codes and not names. The user's name is lowercased and hashed
                // before the lookup, so entries must be computed the same way.
                userHasAccess = step.UseEngineerGroupForSecurity && appObject.User.ValidateSecurity(Engineer)
                                || step.Users.Contains(appObject.User.UserName.ToLower().GetHashCode());
            }

            return userHasAccess;
        }

        /// <summary>
        /// Same rule as the CustomProcessStep overload, applied to a dynamic step.
        /// </summary>
        public static bool UserHasAccessToStep(clsApplicationObject appObject, CustomProcessStepDynamic step)
        {
            bool userHasAccess = step != null;

            if (userHasAccess)
            {
                userHasAccess = step.UseEngineerGroupForSecurity && appObject.User.ValidateSecurity(Engineer)
                                || step.Users.Contains(appObject.User.UserName.ToLower().GetHashCode());
            }

            return userHasAccess;
        }
    }
}
