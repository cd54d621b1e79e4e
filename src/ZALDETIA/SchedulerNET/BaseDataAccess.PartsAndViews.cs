using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Purchasing;
using ZALDETIA.InventoryManager;
using ZALDETIA.User;
using ZALDETIA.View;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// The scheduler data the release warnings and the backlog report read: inventory and special
    /// order parts, purchase order lines, views and reports.
    /// </summary>
    public partial class BaseDataAccess
    {
        /// <summary>
        /// Per inventory part: what the assemblies being released (this session) will use, and
        /// what is available.
        /// </summary>
        public DataSet GetInventoryPartTotalsUsedFromAssemblySequences(string SessionID, int MasterScheduleID)
        {
            return FillProcedure("GetInventoryPartTotalsUsedFromAssemblySequences", "@SessionID", SessionID, "@MasterScheduleID", MasterScheduleID);
        }

        /// <summary>
        /// The special order parts of the assemblies being released that have not been received.
        /// </summary>
        public DataSet GetSpecialOrderPartsNotReceivedFromAssemblySequences(string SessionID, int MasterScheduleID)
        {
            return FillProcedure("GetSpecialOrderPartsNotReceivedFromAssemblySequences", "@SessionID", SessionID, "@MasterScheduleID", MasterScheduleID);
        }

        /// <summary>
        /// The purchase orders a part sequence is on (no rows when it is on none).
        /// </summary>
        public DataTable GetPurchaseOrderInfo(int PartSequenceID)
        {
            return FillProcedure("GetPurchaseOrderInfo", "@PartSequenceID", PartSequenceID).Tables[0];
        }

        /// <summary>
        /// The item master ItemID, its columns read into the item's properties of the same name.
        /// </summary>
        public InventoryItem GetInventoryItem(int ItemID)
        {
            DataTable oTable = FillProcedure("GetInventoryItem", "@ItemID", ItemID).Tables[0];
            InventoryItem oItem = new InventoryItem();
            if (oTable.Rows.Count > 0)
            {
                foreach (DataColumn oColumn in oTable.Columns)
                {
                    PropertyInfo oProperty = typeof(InventoryItem).GetProperty(oColumn.ColumnName);
                    object oValue = oTable.Rows[0][oColumn];
                    if (oProperty != null && oProperty.CanWrite && oValue != DBNull.Value)
                        oProperty.SetValue(oItem, Convert.ChangeType(oValue, oProperty.PropertyType), null);
                }
            }
            return oItem;
        }

        /// <summary>
        /// New purchase order lines for inventory items: one group per part code.
        /// </summary>
        public List<PurchasedPartsGroup> CreatePurchasedPartsGroupsFromInventoryItem(List<InventoryItem> Items, bool ForSpecialOrder, object Vendor)
        {
            List<PurchasedPartsGroup> oGroups = new List<PurchasedPartsGroup>();
            foreach (InventoryItem oItem in Items)
            {
                PurchasedPartsGroup oGroup = new PurchasedPartsGroup();
                oGroup.Code = oItem.Code;
                oGroup.IsNew = true;
                PurchaseLib.MergePurchasedPartWithPurchasedPartGroup(oGroups, oGroup);
            }
            return oGroups;
        }

        /// <summary>
        /// The purchased part of a part sequence as a purchase order line of its own.
        /// </summary>
        public PurchasedPartsGroup GetPurchasedPartsGroupFromPartSequenceID(int PartSequenceID, int PurchaseOrderID)
        {
            DataTable oTable = FillProcedure("GetPurchasedPartsGroupFromPartSequenceID", "@PartSequenceID", PartSequenceID, "@PurchaseOrderID", PurchaseOrderID).Tables[0];
            PurchasedPartsGroup oGroup = new PurchasedPartsGroup();
            if (oTable.Rows.Count > 0 && oTable.Columns.Contains("Code"))
                oGroup.Code = Convert.ToString(oTable.Rows[0]["Code"]);
            PurchasedPart oPart = new PurchasedPart();
            oPart.PartSequenceID = PartSequenceID;
            oGroup.PurchasedParts.Add(oPart);
            return oGroup;
        }

        /// <summary>
        /// Adds the condition of a view field's filters on Column to Clause, e.g. " AND (WO.Color = 'White'
        /// OR WO.Color = 'Black')"; nothing when the field has no filter. The clause is text the
        /// backlog query (GetBacklogData) takes in its @Schedules parameter.
        /// </summary>
        public void GenerateFilterClause(ViewField Field, string Column, ref string Clause)
        {
            List<string> oParts = new List<string>();
            foreach (ViewFieldFilter oFilter in Field.Filters)
                oParts.Add(Column + oFilter.ToString());
            if (oParts.Count > 0)
                Clause += " AND (" + string.Join(" OR ", oParts.ToArray()) + ")";
        }

        /// <summary>
        /// The view ViewID read from its stored definition.
        /// </summary>
        public IView GetViewByID(int ViewID)
        {
            DataTable oTable = FillProcedure("GetViewDefinitionXml", "@ViewIDs", ViewID.ToString()).Tables[0];
            BaseView oView = new BaseView();
            if (oTable.Rows.Count > 0)
            {
                oView.SetDefinition(Convert.ToString(oTable.Rows[0]["DefinitionXml"]));
                if (oTable.Rows[0]["Name"] != DBNull.Value)
                    oView.Name = Convert.ToString(oTable.Rows[0]["Name"]);
            }
            oView.ID = ViewID;
            return oView;
        }

        /// <summary>
        /// Stores the view (name, description and definition) as a view of its kind, saved by the user;
        /// a view without an ID is added and gets the ID the database gives it.
        /// </summary>
        public virtual void SaveView(IView View, clsUser User, ViewTypes ViewType)
        {
            DataSet oData = FillProcedure("SaveView", "@ViewID", View.ID, "@ViewType", (int)ViewType, "@Name", View.Name,
                "@Description", View.Description, "@DefinitionXml", View.GetDefinition(), "@UserID", User.UserID);
            if (oData.Tables.Count > 0 && oData.Tables[0].Rows.Count > 0 && oData.Tables[0].Rows[0][0] != DBNull.Value)
                View.ID = Convert.ToInt32(oData.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// The saved views of one kind (ID, name and description).
        /// </summary>
        public List<IView> GetViews(ViewTypes ViewType)
        {
            List<IView> oViews = new List<IView>();
            foreach (DataRow oRow in FillProcedure("GetViews", "@ViewType", (int)ViewType).Tables[0].Rows)
            {
                BaseView oView = new BaseView();
                oView.ID = Convert.ToInt32(oRow["ViewID"]);
                oView.Name = Convert.ToString(oRow["Name"]);
                oView.Description = Convert.ToString(oRow["Description"]);
                oViews.Add(oView);
            }
            return oViews;
        }

        /// <summary>
        /// The reports (ActiveReport) of a screen the user chose to print; Selected limits them to
        /// those the user selected.
        /// </summary>
        public ArrayList GetAllScheduleActiveReports(bool Selected, clsUser User, SchedulerActiveReportTypes ReportType)
        {
            return ReadReports(FillProcedure("GetAllScheduleActiveReports", "@Selected", Selected, "@UserID", User.UserID, "@ReportType", (int)ReportType));
        }

        /// <summary>
        /// The default reports (ActiveReport) of a screen for the user.
        /// </summary>
        public ArrayList GetAllScheduleDefaultActiveReports(clsUser User, SchedulerActiveReportTypes ReportType)
        {
            return ReadReports(FillProcedure("GetAllScheduleDefaultActiveReports", "@UserID", User.UserID, "@ReportType", (int)ReportType));
        }

        private static ArrayList ReadReports(DataSet oData)
        {
            ArrayList oReports = new ArrayList();
            foreach (DataRow oRow in oData.Tables[0].Rows)
            {
                ActiveReport oReport = new ActiveReport();
                oReport.ID = Convert.ToString(oRow["ReportID"]);
                oReport.Name = Convert.ToString(oRow["Name"]);
                oReport.Description = Convert.ToString(oRow["Description"]);
                oReport.Definition = Convert.ToString(oRow["XMLDefinition"]);
                oReport.RecordSetPattern = Convert.ToString(oRow["RecordSetPattern"]);
                oReport.SubReport = Convert.ToBoolean(oRow["SubReport"]);
                oReports.Add(oReport);
            }
            return oReports;
        }

        /// <summary>
        /// Runs a stored procedure with the (name, value) parameter pairs given and returns its rows.
        /// </summary>
        private DataSet FillProcedure(string Name, params object[] NamesAndValues)
        {
            DataSet oData = new DataSet();
            using (SqlConnection oConn = GetFENMEROConn())
            using (SqlCommand oCmd = NewProcedure(Name, oConn))
            {
                for (int i = 0; i + 1 < NamesAndValues.Length; i += 2)
                    oCmd.Parameters.AddWithValue((string)NamesAndValues[i], NamesAndValues[i + 1] ?? DBNull.Value);
                new SqlDataAdapter(oCmd).Fill(oData);
            }
            return oData;
        }
    }
}
