// Part of clsDataAccess written from its callers (the setup-charge pricing of AlviLin, part 035, and
// of the helper classes, part 022, and the quote header of part 036): client tax codes, client extra
// fields, the catalogue setup charges and a quote's preferences as a list.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.LocalDataAccess
{
    public partial class clsDataAccess
    {
        /// <summary>The user last checked by AuthenticateUser.</summary>
        private Guid m_gLastUserID = Guid.Empty;

        /// <summary>The client tax code with its two rates; null when none is stored under the ID.</summary>
        public ClientTaxCode GetClientTaxCode(int ClientTaxCodeID)
        {
            DataTable table = ReadTable("SELECT ClientTaxCodeID, Name, Tax1, Tax2 FROM ClientsTaxCodes WHERE ClientTaxCodeID = @p0", ClientTaxCodeID);
            if (table.Rows.Count == 0)
                return null;
            DataRow row = table.Rows[0];
            return new ClientTaxCode
            {
                ID = Convert.ToInt32(row["ClientTaxCodeID"], CultureInfo.InvariantCulture),
                Name = row["Name"] as string,
                Tax1 = row["Tax1"] == DBNull.Value ? 0 : Convert.ToDouble(row["Tax1"], CultureInfo.InvariantCulture),
                Tax2 = row["Tax2"] == DBNull.Value ? 0 : Convert.ToDouble(row["Tax2"], CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// The quote's preferences (QuotePreferences by QuoteID). With IncludeUserPreferences the
        /// own preferences of the user last checked by AuthenticateUser are added for every name the
        /// quote does not hold.
        /// </summary>
        public clsPreferencesList GetQuotePreferences(Guid QuoteID, bool IncludeUserPreferences)
        {
            clsPreferencesList list = new clsPreferencesList();
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in ReadTable("SELECT Name, QuestionAnswerValue FROM QuotePreferences WHERE QuoteID = @p0", QuoteID).Rows)
            {
                string name = row["Name"] as string;
                names.Add(name ?? string.Empty);
                list.Add(new clsPreferences { Name = name, AnswerValue = row["QuestionAnswerValue"] as string });
            }
            if (IncludeUserPreferences)
            {
                foreach (DataRow row in ReadTable("SELECT Name, QuestionAnswerValue FROM Preferences WHERE UserID = @p0", m_gLastUserID).Rows)
                {
                    string name = row["Name"] as string;
                    if (names.Add(name ?? string.Empty))
                        list.Add(new clsPreferences { Name = name, AnswerValue = row["QuestionAnswerValue"] as string });
                }
            }
            return list;
        }

        /// <summary>The client's extra field by its number (1 based); empty when it is not set.</summary>
        public string GetClientExtraField(Guid ClientID, int ExtraField)
        {
            return ExecuteScalar("SELECT Value FROM ClientExtraFields WHERE ClientID = @p0 AND FieldNumber = @p1", ClientID, ExtraField) as string ?? string.Empty;
        }

        /// <summary>The catalogue setup charges of the kinds given, by name (inactive and deleted ones only when asked).</summary>
        public CustomSetupChargeList GetCustomSetupCharges(bool IncludeInactive, bool IncludeDeleted, List<CustomSetupChargeType> Types)
        {
            CustomSetupChargeList list = new CustomSetupChargeList();
            DataTable table = ReadTable("SELECT CustomSetupChargeID, Name, Description, ProductCode, ChargeType, Active, Deleted, ListPrice, DealerPrice FROM CustomSetupCharges ORDER BY Name");
            foreach (DataRow row in table.Rows)
            {
                CustomSetupChargeType type = (CustomSetupChargeType)Convert.ToInt32(row["ChargeType"], CultureInfo.InvariantCulture);
                bool active = Convert.ToInt64(row["Active"], CultureInfo.InvariantCulture) != 0;
                bool deleted = Convert.ToInt64(row["Deleted"], CultureInfo.InvariantCulture) != 0;
                if ((Types != null && !Types.Contains(type)) || (!active && !IncludeInactive) || (deleted && !IncludeDeleted))
                    continue;
                list.Add(new CustomSetupCharge
                {
                    CustomSetupChargeID = Convert.ToInt32(row["CustomSetupChargeID"], CultureInfo.InvariantCulture),
                    Name = row["Name"] as string ?? string.Empty,
                    Description = row["Description"] as string,
                    ProductCode = row["ProductCode"] as string,
                    CustomSetupChargeType = type,
                    Active = active,
                    ListPrice = row["ListPrice"] == DBNull.Value ? 0 : Convert.ToDouble(row["ListPrice"], CultureInfo.InvariantCulture),
                    DealerPrice = row["DealerPrice"] == DBNull.Value ? 0 : Convert.ToDouble(row["DealerPrice"], CultureInfo.InvariantCulture)
                });
            }
            return list;
        }
    }
}
