// The logging wrapper's forwarders for the quote, line item master and quote workflow calls of
// ARemoteDataAccessSQL.Quotes.cs: each opens a LogMethod scope and hands the call on unchanged.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.AdvancedSearch;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.IDataAccess;

namespace ZALDETIA.RemoteDataAccessSQL
{
    internal partial class RemoteDataAccessSQLLogging : ARemoteDataAccessSQL
    {
        /// <summary>
        /// Search results come straight from the inner SearchForQuote; the return sits inside the
        /// using block, so the LogMethod is disposed after the inner search finishes and before the
        /// list reaches the caller.
        /// </summary>
        public override QuoteSearchResultList SearchForQuote(SqlSearchParameters SearchParameters)
        {
            // MachineID, UserID and ConnectionString are read from the wrapped instance on each
            // call, so the scope gets its current values rather than ones cached in the wrapper.
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SearchForQuote"))
            {
                return m_oRemoteDataAccessSQL.SearchForQuote(SearchParameters);
            }
        }

        /// <summary>
        /// The same clsQuotation reference is handed on, so any change the inner EditQuote makes to
        /// the object is seen by the caller; an exception from it leaves the using block, which
        /// still disposes the LogMethod.
        /// </summary>
        public override void EditQuote(clsQuotation Quote)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "EditQuote"))
            {
                m_oRemoteDataAccessSQL.EditQuote(Quote);
            }
        }

        /// <summary>
        /// Status passes through as the enum value the caller gave; the wrapper adds no check of
        /// QuoteID or Status before the inner update.
        /// </summary>
        public override void UpdateQuoteStatus(Guid QuoteID, QuoteStatus Status)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "UpdateQuoteStatus"))
            {
                m_oRemoteDataAccessSQL.UpdateQuoteStatus(QuoteID, Status);
            }
        }

        /// <summary>
        /// LastUpdate and UpdatedBy reach the inner call unaltered, with no time-zone conversion or
        /// trimming in the wrapper.
        /// </summary>
        public override void SetLastUpdateTime(Guid QuoteID, DateTime LastUpdate, string UpdatedBy)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SetLastUpdateTime"))
            {
                m_oRemoteDataAccessSQL.SetLastUpdateTime(QuoteID, LastUpdate, UpdatedBy);
            }
        }

        /// <summary>
        /// Only QuoteID is passed; for a void forwarder like this one the scope ends when the inner
        /// call returns or throws.
        /// </summary>
        public override void PostDownloadQuoteMessage(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "PostDownloadQuoteMessage"))
            {
                m_oRemoteDataAccessSQL.PostDownloadQuoteMessage(QuoteID);
            }
        }

        /// <summary>
        /// The quotation object reaches the inner call as the caller's reference, not as a copy.
        /// </summary>
        public override void PostEngineeringFinishedMessage(clsQuotation Quote)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "PostEngineeringFinishedMessage"))
            {
                m_oRemoteDataAccessSQL.PostEngineeringFinishedMessage(Quote);
            }
        }

        /// <summary>
        /// oQuote is passed by ref, so if the inner LoadQuote assigns a new object, the caller's
        /// variable now holds it; the bool result is returned after the scope closes.
        /// </summary>
        public override bool LoadQuote(ref clsQuotation oQuote)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "LoadQuote"))
            {
                return m_oRemoteDataAccessSQL.LoadQuote(ref oQuote);
            }
        }

        /// <summary>
        /// Takes no arguments; the list returned is the inner call's own result.
        /// </summary>
        public override SpecialOrderStatusList GetSpecialOrderStatuses()
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetSpecialOrderStatuses"))
            {
                return m_oRemoteDataAccessSQL.GetSpecialOrderStatuses();
            }
        }

        /// <summary>
        /// The result is the inner list for QuoteID, handed back after the LogMethod is disposed.
        /// </summary>
        public override LineItemMasterList GetAllLineItemMasters(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetAllLineItemMasters"))
            {
                return m_oRemoteDataAccessSQL.GetAllLineItemMasters(QuoteID);
            }
        }

        /// <summary>
        /// As with LoadQuote, oLIM is a ref parameter: an object the inner call assigns lands in
        /// the caller's variable.
        /// </summary>
        public override bool LoadLineItemMaster(ref clsLineItemMaster oLIM)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "LoadLineItemMaster"))
            {
                return m_oRemoteDataAccessSQL.LoadLineItemMaster(ref oLIM);
            }
        }

        /// <summary>
        /// The count is the inner call's int result, returned unchanged.
        /// </summary>
        public override int GetLineItemMasterCount(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetLineItemMasterCount"))
            {
                return m_oRemoteDataAccessSQL.GetLineItemMasterCount(QuoteID);
            }
        }

        /// <summary>
        /// ProductCode and LineItemMasterID are ref parameters written through to the caller's
        /// variables; Index goes on unchanged.
        /// </summary>
        public override void GetLineItemMasterLimitedInfo(Guid QuoteID, int Index, ref string ProductCode, ref Guid LineItemMasterID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetLineItemMasterLimitedInfo"))
            {
                m_oRemoteDataAccessSQL.GetLineItemMasterLimitedInfo(QuoteID, Index, ref ProductCode, ref LineItemMasterID);
            }
        }

        /// <summary>
        /// The Guid returned is the inner call's result for LineItemID.
        /// </summary>
        public override Guid GetLineItemMasterID(Guid LineItemID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetLineItemMasterID"))
            {
                return m_oRemoteDataAccessSQL.GetLineItemMasterID(LineItemID);
            }
        }

        /// <summary>
        /// The three ref values (number, description, child flag) are written by the inner call
        /// straight into the caller's variables.
        /// </summary>
        public override void GetLineItemInfo(Guid LineItemID, ref string LineItemNumber, ref string LineItemDescription, ref bool IsChildLine)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetLineItemInfo"))
            {
                m_oRemoteDataAccessSQL.GetLineItemInfo(LineItemID, ref LineItemNumber, ref LineItemDescription, ref IsChildLine);
            }
        }

        /// <summary>
        /// ActiveOnly is passed as given; the wrapper does no filtering of its own.
        /// </summary>
        public override WorkflowList GetAllWorkflows(bool ActiveOnly)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetAllWorkflows"))
            {
                return m_oRemoteDataAccessSQL.GetAllWorkflows(ActiveOnly);
            }
        }

        /// <summary>
        /// The QuoteWFInfo argument is the caller's object reference.
        /// </summary>
        public override Workflow FindWorkflow(QuoteWFInfo QuoteWorkflow)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "FindWorkflow"))
            {
                return m_oRemoteDataAccessSQL.FindWorkflow(QuoteWorkflow);
            }
        }

        /// <summary>
        /// The returned QuoteWFInfo is whatever the inner call produces for QuoteID, null included.
        /// </summary>
        public override QuoteWFInfo GetQuoteWFInfo(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteWFInfo"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteWFInfo(QuoteID);
            }
        }

        /// <summary>
        /// Info is handed on as the same reference, and the void call gives nothing back to check.
        /// </summary>
        public override void SaveQuoteWFInfo(QuoteWFInfo Info)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveQuoteWFInfo"))
            {
                m_oRemoteDataAccessSQL.SaveQuoteWFInfo(Info);
            }
        }

        /// <summary>
        /// Only QuoteID is passed; any exception escapes the using block after the LogMethod is
        /// disposed.
        /// </summary>
        public override void DeleteQuoteWFInfo(Guid QuoteID)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "DeleteQuoteWFInfo"))
            {
                m_oRemoteDataAccessSQL.DeleteQuoteWFInfo(QuoteID);
            }
        }

        /// <summary>
        /// StartIndex, PageLength and SortOption go on unchanged, so any paging and sorting happen
        /// in the inner call, not in the wrapper.
        /// </summary>
        public override QuoteWFInfoList GetQuoteWFInfosForUser(Guid UserID, bool Manufacturer, int StartIndex, int PageLength, QuoteWFInfoSortOptions SortOption)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteWFInfosForUser"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteWFInfosForUser(UserID, Manufacturer, StartIndex, PageLength, SortOption);
            }
        }

        /// <summary>
        /// GroupIDs is the caller's list reference; the flags and paging values go on in the same
        /// order as the override's parameters.
        /// </summary>
        public override QuoteTaskList GetQuoteTasksForUser(Guid UserID, bool Manufacturer, List<int> GroupIDs, bool ShowInactive, bool ShowFinished, int StartIndex, int PageLength, QuoteTaskSortOptions SortOption)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteTasksForUser"))
            {
                return m_oRemoteDataAccessSQL.GetQuoteTasksForUser(UserID, Manufacturer, GroupIDs, ShowInactive, ShowFinished, StartIndex, PageLength, SortOption);
            }
        }

        /// <summary>
        /// UserID, Manufacturer and GroupIDs are handed on in their given order, the list as the
        /// caller's reference.
        /// </summary>
        public override WorkflowTaskList GetCustomProcessTasksForUser(Guid UserID, bool Manufacturer, List<int> GroupIDs)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetCustomProcessTasksForUser"))
            {
                return m_oRemoteDataAccessSQL.GetCustomProcessTasksForUser(UserID, Manufacturer, GroupIDs);
            }
        }

        /// <summary>
        /// BrandIDs and SalesTerritories are int lists handed on by reference, alongside GroupIDs.
        /// </summary>
        public override QuoteTaskList GetCustomProcessQuoteTasksForUser(Guid UserID, bool Manufacturer, List<int> GroupIDs, List<int> BrandIDs, List<int> SalesTerritories)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetCustomProcessQuoteTasksForUser"))
            {
                return m_oRemoteDataAccessSQL.GetCustomProcessQuoteTasksForUser(UserID, Manufacturer, GroupIDs, BrandIDs, SalesTerritories);
            }
        }

        /// <summary>
        /// The notifications list is the inner one; the count comes from the separate
        /// GetNotificationsCountForUser forwarder, which opens its own scope.
        /// </summary>
        public override NotificationList GetNotificationsForUser(Guid UserID, bool Manufacturer)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetNotificationsForUser"))
            {
                return m_oRemoteDataAccessSQL.GetNotificationsForUser(UserID, Manufacturer);
            }
        }

        /// <summary>
        /// The count is fetched by its own inner call, not derived from a list returned by
        /// GetNotificationsForUser.
        /// </summary>
        public override int GetNotificationsCountForUser(Guid UserID, bool Manufacturer)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetNotificationsCountForUser"))
            {
                return m_oRemoteDataAccessSQL.GetNotificationsCountForUser(UserID, Manufacturer);
            }
        }

        /// <summary>
        /// Instance, an int, is passed as is; the bool answer is the inner call's.
        /// </summary>
        public override bool QuoteTaskHasAppointments(int Instance)
        {
            using (LogMethod logMethod = new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "QuoteTaskHasAppointments"))
            {
                return m_oRemoteDataAccessSQL.QuoteTaskHasAppointments(Instance);
            }
        }
    }
}
