// Missing type of the local data layer (part 027), written from its callers (part 014): look-ups
// in the local (BrabeRen) database by its file path, each on its own short connection.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;

namespace ZALDETIA.LocalDataAccess
{
    public static class clsDataAccessStatic
    {
        private static SQLiteConnection Open(string DatabaseFile)
        {
            SQLiteConnectionStringBuilder oBuilder = new SQLiteConnectionStringBuilder();
            oBuilder.DataSource = DatabaseFile;
            oBuilder.FailIfMissing = true;
            oBuilder.BinaryGUID = false;
            SQLiteConnection conn = new SQLiteConnection(oBuilder.ConnectionString);
            conn.Open();
            return conn;
        }

        private static object Scalar(string DatabaseFile, string Sql, object Value)
        {
            using (SQLiteConnection conn = Open(DatabaseFile))
            using (SQLiteCommand cmd = new SQLiteCommand(Sql, conn))
            {
                cmd.Parameters.AddWithValue("@p0", Value is Guid ? Value.ToString() : Value);
                object o = cmd.ExecuteScalar();
                return o == DBNull.Value ? null : o;
            }
        }

        /// <summary>The ID of the shipping branch with the name; Guid.Empty when there is none.</summary>
        public static Guid GetShippingBranchID(string DatabaseFile, string BranchName)
        {
            object o = Scalar(DatabaseFile, "SELECT ShippingBranchID FROM ShippingBranches WHERE Name = @p0", BranchName);
            return o == null ? Guid.Empty : new Guid(o.ToString());
        }

        /// <summary>The name of the shipping branch; empty when there is none.</summary>
        public static string GetShippingBranchName(string DatabaseFile, Guid BranchID)
        {
            object o = Scalar(DatabaseFile, "SELECT Name FROM ShippingBranches WHERE ShippingBranchID = @p0", BranchID);
            return o == null ? string.Empty : o.ToString();
        }

        /// <summary>The lead time code, or null when the code is unknown.</summary>
        public static LeadTimeCode GetLeadTimeCode(string DatabaseFile, string Code)
        {
            object o = Scalar(DatabaseFile, "SELECT LeadTime FROM LeadTimeCodes WHERE Code = @p0", Code);
            return o == null ? null : new LeadTimeCode { Code = Code, LeadTime = Convert.ToInt32(o) };
        }

        /// <summary>The deferred conversions recorded in the local database.</summary>
        public static List<DeferredConversionData> GetDeferredConversionData(string DatabaseFile)
        {
            List<DeferredConversionData> lResult = new List<DeferredConversionData>();
            using (SQLiteConnection conn = Open(DatabaseFile))
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT ID, Name, Completed FROM DeferredConversions", conn))
            using (DbDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    lResult.Add(new DeferredConversionData { ID = Convert.ToInt32(r.GetValue(0)), Name = r.GetValue(1).ToString(), Completed = Convert.ToBoolean(r.GetValue(2)) });
                }
            }
            return lResult;
        }

        /// <summary>The PK versions (per brand) installed in the local configurator database.</summary>
        public static TransformationPKInfoList GetTransformationPKInfoStatic(string DatabaseFile)
        {
            TransformationPKInfoList lResult = new TransformationPKInfoList();
            using (SQLiteConnection conn = Open(DatabaseFile))
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT PKVersion, BrandID, IsTransformationRelease, DateReleased FROM TransformationPKInfo", conn))
            using (DbDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    TransformationPKInfo o = new TransformationPKInfo();
                    o.PKVersion = Convert.ToInt32(r.GetValue(0));
                    o.BrandID = Convert.ToInt32(r.GetValue(1));
                    o.IsTransformationRelease = Convert.ToBoolean(r.GetValue(2));
                    o.DateReleased = Convert.ToDateTime(r.GetValue(3), System.Globalization.CultureInfo.InvariantCulture);
                    lResult.Add(o);
                }
            }
            return lResult;
        }
    }
}
