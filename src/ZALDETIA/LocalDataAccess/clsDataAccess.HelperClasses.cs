// Part of clsDataAccess written from its callers (the quote helpers of part 022): client pricing
// settings, two-step companies, client discounts, attachments and the workflow look-ups.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.LocalDataAccess
{
    public partial class clsDataAccess
    {
        /// <summary>Reads an attachment's file into AttachmentData; false when it is not stored.</summary>
        public bool FillQuoteAttachmentData(QuoteAttachmentBase Attachment)
        {
            object o = ExecuteScalar("SELECT AttachmentData FROM QuoteAttachments WHERE AttachmentID = @p0", Attachment.AttachmentID);
            if (o == null)
                return false;
            Attachment.AttachmentData = (byte[])o;
            Attachment.DataLoaded = true;
            return true;
        }

        /// <summary>
        /// A column of the client's row as text; empty when the client or the column is not there.
        /// The column name is checked against the table's columns, as it cannot be a parameter.
        /// </summary>
        public string GetClientFieldAsString(Guid ClientID, string FieldName)
        {
            bool bKnown = false;
            foreach (DataRow row in ReadTable("PRAGMA table_info(Clients)").Rows)
            {
                if (string.Equals(Convert.ToString(row["name"]), FieldName, StringComparison.OrdinalIgnoreCase))
                    bKnown = true;
            }
            if (!bKnown)
                return string.Empty;
            object o = ExecuteScalar("SELECT \"" + FieldName + "\" FROM Clients WHERE ClientID = @p0", ClientID);
            return o == null ? string.Empty : Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        public int GetClientInstallation(Guid ClientID)
        {
            object o = ExecuteScalar("SELECT Installation FROM Clients WHERE ClientID = @p0", ClientID);
            return o == null ? 0 : Convert.ToInt32(o);
        }

        /// <summary>The client as the configurators see it; null when it is not stored.</summary>
        public ClientInfo GetConfiguratorClientInfo(Guid ClientID)
        {
            DataTable table = ReadTable("SELECT ClientID, IntegrationID, ReleaseScreensOption FROM Clients WHERE ClientID = @p0", ClientID);
            if (table.Rows.Count == 0)
                return null;
            DataRow row = table.Rows[0];
            return new ClientInfo
            {
                ClientID = ClientID,
                IntegrationID = row["IntegrationID"] as string,
                ReleaseScreensOption = row["ReleaseScreensOption"] == DBNull.Value ? ScreenSetting.DoNotReleaseScreens : (ScreenSetting)Convert.ToInt32(row["ReleaseScreensOption"])
            };
        }

        public MarkupTypes GetClientMarkupType(Guid ClientID)
        {
            object o = ExecuteScalar("SELECT MarkupType FROM Clients WHERE ClientID = @p0", ClientID);
            return o == null ? MarkupTypes.Both : (MarkupTypes)Convert.ToInt32(o);
        }

        /// <summary>The user's two-step company tied to the client, else (with ForceDefault) the user's default one; Guid.Empty when none.</summary>
        public Guid GetDefaultTwoStepCompanyID(Guid UserID, bool ForceDefault, Guid ClientID)
        {
            object o = ExecuteScalar("SELECT TwoStepCompanyID FROM TwoStepCompanyUsers WHERE UserID = @p0 AND ClientID = @p1 LIMIT 1", UserID, ClientID);
            if (o == null && ForceDefault)
                o = ExecuteScalar("SELECT TwoStepCompanyID FROM TwoStepCompanyUsers WHERE UserID = @p0 AND IsDefault = 1 LIMIT 1", UserID);
            return o == null ? Guid.Empty : Guid.Parse(Convert.ToString(o));
        }

        public TwoStepCompanyMarkupTypes GetTwoStepCompanyMarkupType(Guid TwoStepCompanyID)
        {
            object o = ExecuteScalar("SELECT MarkupType FROM TwoStepCompanies WHERE TwoStepCompanyID = @p0", TwoStepCompanyID);
            return o == null ? TwoStepCompanyMarkupTypes.UseClientDefault : (TwoStepCompanyMarkupTypes)Convert.ToInt32(o);
        }

        /// <summary>The client's discounts in effect on the date: of each discount the newest that started by then.</summary>
        public clsNamefValueList GetDiscountsForClient(Guid ClientID, DateTime EffectiveDate)
        {
            clsNamefValueList oList = new clsNamefValueList();
            DataTable table = ReadTable("SELECT DiscountID, Name, Discount FROM ClientDiscounts d WHERE ClientID = @p0 AND EffectiveDate <= @p1 " +
                "AND EffectiveDate = (SELECT MAX(EffectiveDate) FROM ClientDiscounts e WHERE e.ClientID = d.ClientID AND e.DiscountID = d.DiscountID AND e.EffectiveDate <= @p1) ORDER BY DiscountID",
                ClientID, EffectiveDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            foreach (DataRow row in table.Rows)
            {
                oList.Add(new clsNamefValue { ID = Convert.ToInt32(row["DiscountID"]), Name = row["Name"] as string, Value = Convert.ToSingle(row["Discount"]) });
            }
            return oList;
        }

        public int GetLicenseIDForClient(Guid ClientID, string Module)
        {
            object o = ExecuteScalar("SELECT LicenseID FROM ClientLicenses WHERE ClientID = @p0 AND Module = @p1", ClientID, Module);
            return o == null ? 0 : Convert.ToInt32(o);
        }

        public List<WorkflowGroup> GetAllWorkflowGroups()
        {
            List<WorkflowGroup> oList = new List<WorkflowGroup>();
            foreach (DataRow row in ReadTable("SELECT GroupID, SecuritySetting FROM WorkflowGroups ORDER BY GroupID").Rows)
            {
                oList.Add(new WorkflowGroup { GroupID = Convert.ToInt32(row["GroupID"]), SecuritySetting = row["SecuritySetting"] as string });
            }
            return oList;
        }

        public List<DateTime> GetWorkflowUnavailableDates(int LicenseID)
        {
            List<DateTime> oList = new List<DateTime>();
            foreach (DataRow row in ReadTable("SELECT UnavailableDate FROM WorkflowUnavailableDates WHERE LicenseID = @p0 ORDER BY UnavailableDate", LicenseID).Rows)
            {
                oList.Add(DateTime.Parse(Convert.ToString(row["UnavailableDate"]), CultureInfo.InvariantCulture));
            }
            return oList;
        }
    }
}
