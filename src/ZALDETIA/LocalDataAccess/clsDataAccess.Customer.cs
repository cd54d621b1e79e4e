// Part of clsDataAccess written from its callers (the customer programming points PeldaRo, part 041):
// pay terms, client integration IDs and ship defaults, ship-date exclusions and touch times.
using System;
using System.Data;
using System.Globalization;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.Quotation.QuoteLineItem;

namespace ZALDETIA.LocalDataAccess
{
    public partial class clsDataAccess
    {
        /// <summary>The payment terms with the code; null when there are none.</summary>
        public PayTerms GetPayTermByCode(string PayTermsCode)
        {
            // A null code is searched as empty text; when several rows share the code, only the
            // first row read is used.
            DataTable table = ReadTable("SELECT PayTermsID, PayTermsCode, Abbrev, Terms FROM PayTerms WHERE PayTermsCode = @p0", PayTermsCode ?? string.Empty);
            if (table.Rows.Count == 0)
                return null;
            DataRow row = table.Rows[0];
            // The ID is parsed from the column's text form; the "as string" casts give null for
            // NULL columns.
            return new PayTerms
            {
                PayTermsID = new Guid(row["PayTermsID"].ToString()),
                PayTermsCode = row["PayTermsCode"] as string,
                Abbrev = row["Abbrev"] as string,
                Terms = row["Terms"] as string
            };
        }

        public bool LoadQuoteWithoutLineInformation(ref clsQuotation Quote)
        {
            // Line item masters are cleared only after a successful load, so the caller gets the
            // quote without its lines; on failure Quote is as LoadQuote left it.
            bool bLoaded = LoadQuote(ref Quote);
            if (bLoaded)
                Quote.LineItemMasters.Clear();
            return bLoaded;
        }

        public string GetClientIntegrationID(Guid ClientID)
        {
            // Empty when the client is unknown or its IntegrationID is NULL.
            return ExecuteScalar("SELECT IntegrationID FROM Clients WHERE ClientID = @p0", ClientID) as string ?? string.Empty;
        }

        public DataSet GetClientShippingDefault(Guid ClientID)
        {
            DataSet data = new DataSet();
            // The one table holds every column of the matching rows: it is empty when the client
            // has no default ship address and has more than one row if several are flagged.
            data.Tables.Add(ReadTable("SELECT * FROM ClientsShipAddresses WHERE ClientID = @p0 AND DefaultShipAddress = 1", ClientID));
            return data;
        }

        public ExcludedDatesList GetAllExcludedDates()
        {
            ExcludedDatesList oList = new ExcludedDatesList();
            foreach (DataRow row in ReadTable("SELECT ExcludedDay FROM ExcludedDates ORDER BY ExcludedDay").Rows)
            {
                // Each stored day must parse as a date under the invariant culture, or the whole
                // call throws.
                oList.Add(new ZALDETIA.CommonLibrary.ExcludedDates { ExcludedDay = DateTime.Parse(row["ExcludedDay"].ToString(), CultureInfo.InvariantCulture) });
            }
            return oList;
        }

        public TouchTimeRelationshipList GetTouchTimeRelationships(int ComponentID, int ServiceID, int ProblemID, int BrandID)
        {
            TouchTimeRelationshipList oList = new TouchTimeRelationshipList();
            // A BrandID of 0 matches every brand; any other value takes rows of that brand plus
            // rows stored with brand 0, so BrandID 5 returns the rows for 5 and for 0 together.
            foreach (DataRow row in ReadTable("SELECT TouchTimeID FROM TouchTimeRelationships WHERE ComponentID = @p0 AND ServiceID = @p1 AND ProblemID = @p2 " +
                "AND (@p3 = 0 OR BrandID = @p3 OR BrandID = 0) ORDER BY TouchTimeID", ComponentID, ServiceID, ProblemID, BrandID).Rows)
            {
                // Only TouchTimeID is selected; the other IDs are copied from the arguments, and
                // the brand is not kept.
                oList.Add(new TouchTimeRelationship { TouchTimeID = Convert.ToInt32(row["TouchTimeID"]), ComponentID = ComponentID, ServiceID = ServiceID, ProblemID = ProblemID });
            }
            return oList;
        }

        public TouchTimePricingList GetTouchTimePricing(int? CrewSize, int RateType, int LicenseID)
        {
            TouchTimePricingList oList = new TouchTimePricingList();
            foreach (DataRow row in ReadTable("SELECT Rate, Interval, MinChargeFactor, MinChargeCutoff FROM TouchTimePricing WHERE RateType = @p1 AND LicenseID = @p2 " +
                "AND (@p0 IS NULL OR CrewSize = @p0) ORDER BY CrewSize", CrewSize.HasValue ? (object)CrewSize.Value : null, RateType, LicenseID).Rows)
            {
                // Convert.ToSingle and Convert.ToInt32 throw on a NULL column, so every pricing
                // row needs all four values.
                oList.Add(new TouchTimePricing
                {
                    Rate = Convert.ToSingle(row["Rate"]),
                    Interval = Convert.ToSingle(row["Interval"]),
                    MinChargeFactor = Convert.ToSingle(row["MinChargeFactor"]),
                    MinChargeCutoff = Convert.ToInt32(row["MinChargeCutoff"])
                });
            }
            return oList;
        }

        public TouchTime GetTouchTime(int TouchTimeID)
        {
            object o = ExecuteScalar("SELECT Time FROM TouchTimes WHERE TouchTimeID = @p0", TouchTimeID);
            // Null when the ID has no row or its Time is NULL, as ExecuteScalar turns DBNull into
            // null.
            return o == null ? null : new TouchTime { TouchTimeID = TouchTimeID, Time = Convert.ToInt32(o) };
        }
    }
}
