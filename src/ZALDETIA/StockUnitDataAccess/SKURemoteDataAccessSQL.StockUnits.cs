using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary.StockUnits;

namespace ZALDETIA.StockUnitDataAccess
{
    /// <summary>
    /// The calls of the stock unit management screens (part 053): finding, locking, reading,
    /// saving, copying and deleting stock units. Each runs the stored procedure named after it.
    /// </summary>
    public partial class SKURemoteDataAccessSQL
    {
        private List<int> m_lBrandsAllowed = new List<int>();

        /// <summary>
        /// Works on the database given, on the stock units of the brands allowed (all when none are given).
        /// </summary>
        public void Initialize(string DataBaseLocation, ArchiveConfiguraton ArchiveConfiguration, List<int> BrandsAllowed)
        {
            Initialize(DataBaseLocation);
            m_lBrandsAllowed = BrandsAllowed ?? new List<int>();
        }

        /// <summary>
        /// The stock units of a level and of the brands allowed matching the search, each with its
        /// number and brand name. ConfiguratorTypes { -1 } means any configurator type.
        /// </summary>
        public List<StockUnitIDAndNumber> GetStockUnitIDsSKUNumbers(int StockUnitLevel, int[] ConfiguratorTypes, Guid ClientID,
            bool IncludeParentClientSKUs, bool IncludeChildClientSKUs, string SKUNumber, string Description)
        {
            DataTable oTable = FillStockUnitProcedure("GetStockUnitIDsSKUNumbers",
                "@StockUnitLevel", StockUnitLevel,
                "@ConfiguratorTypes", string.Join(",", Array.ConvertAll(ConfiguratorTypes, i => i.ToString())),
                "@ClientID", ClientID,
                "@IncludeParentClient", IncludeParentClientSKUs,
                "@IncludeChildClients", IncludeChildClientSKUs,
                "@SKUNumber", SKUNumber ?? "",
                "@Description", Description ?? "",
                "@BrandIDs", string.Join(",", m_lBrandsAllowed.ConvertAll(i => i.ToString()).ToArray()));
            List<StockUnitIDAndNumber> oResult = new List<StockUnitIDAndNumber>();
            foreach (DataRow oRow in oTable.Rows)
            {
                StockUnitIDAndNumber oItem = new StockUnitIDAndNumber();
                oItem.SKUID = Convert.ToInt32(oRow["SKUID"]);
                oItem.SKUNumber = Convert.ToString(oRow["SKUNumber"]);
                if (oRow["BrandDisplayName"] != DBNull.Value)
                    oItem.BrandDisplayName = Convert.ToString(oRow["BrandDisplayName"]);
                oResult.Add(oItem);
            }
            return oResult;
        }

        /// <summary>
        /// Locks the stock unit for the user; false when someone else holds it.
        /// </summary>
        public virtual bool LockStockUnit(int SKUID, Guid UserID)
        {
            object oResult = RunStockUnitProcedure("LockStockUnit", "@SKUID", SKUID, "@UserID", UserID);
            return oResult != null && oResult != DBNull.Value && Convert.ToBoolean(oResult);
        }

        public virtual void UnLockStockUnit(int SKUID)
        {
            RunStockUnitProcedure("UnLockStockUnit", "@SKUID", SKUID);
        }

        /// <summary>
        /// The stock unit SKUID, its columns read into the properties of the same name.
        /// </summary>
        public virtual StockUnit GetStockUnit(int SKUID)
        {
            DataTable oTable = FillStockUnitProcedure("GetStockUnit", "@SKUID", SKUID);
            StockUnit oStockUnit = new StockUnit();
            if (oTable.Rows.Count > 0)
            {
                foreach (DataColumn oColumn in oTable.Columns)
                {
                    PropertyInfo oProperty = typeof(StockUnit).GetProperty(oColumn.ColumnName);
                    object oValue = oTable.Rows[0][oColumn];
                    if (oProperty != null && oProperty.CanWrite && oValue != DBNull.Value)
                        oProperty.SetValue(oStockUnit, oValue is IConvertible ? Convert.ChangeType(oValue, oProperty.PropertyType) : oValue, null);
                }
            }
            return oStockUnit;
        }

        /// <summary>
        /// Stores the stock unit; one with SKUID -1 is added and gets its new SKUID.
        /// </summary>
        public virtual void SaveStockUnit(StockUnit oStockUnit)
        {
            object oSKUID = RunStockUnitProcedure("SaveStockUnit",
                "@SKUID", oStockUnit.SKUID,
                "@MigrationID", oStockUnit.MigrationID,
                "@SKUNumber", oStockUnit.SKUNumber,
                "@ClientID", oStockUnit.ClientID,
                "@StockUnitLevel", oStockUnit.StockUnitLevel,
                "@ConfiguratorType", oStockUnit.ConfiguratorType,
                "@BrandID", oStockUnit.BrandID,
                "@OriginalDescription", oStockUnit.OriginalDescription,
                "@OverrideDescription", oStockUnit.OverrideDescription,
                "@UnitConfigurationComp", oStockUnit.UnitConfigurationComp,
                "@Version", oStockUnit.Version,
                "@Notes", oStockUnit.Notes,
                "@EffectiveFrom", oStockUnit.EffectiveFrom,
                "@EffectiveTo", oStockUnit.EffectiveTo == DateTime.MinValue ? (object)null : oStockUnit.EffectiveTo);
            if (oSKUID != null && oSKUID != DBNull.Value)
                oStockUnit.SKUID = Convert.ToInt32(oSKUID);
        }

        /// <summary>
        /// A copy of the stock unit for another client; returns the copy's SKUID (0 or less when it failed).
        /// </summary>
        public int CopyStockUnit(int SKUID, Guid ClientID)
        {
            object oResult = RunStockUnitProcedure("CopyStockUnit", "@SKUID", SKUID, "@ClientID", ClientID);
            return oResult == null || oResult == DBNull.Value ? 0 : Convert.ToInt32(oResult);
        }

        public void DeleteSKU(int SKUID)
        {
            RunStockUnitProcedure("DeleteSKU", "@SKUID", SKUID);
        }

        public void DeleteAllAssociatedSKUtoSKUs(int SKUID)
        {
            RunStockUnitProcedure("DeleteAllAssociatedSKUtoSKUs", "@SKUID", SKUID);
        }

        /// <summary>
        /// The PK vendor record of the stock unit for the brand; null when there is none.
        /// </summary>
        public DataRow GetSKUPKVendor(int SKUID, int BrandID)
        {
            DataTable oTable = FillStockUnitProcedure("GetSKUPKVendor", "@SKUID", SKUID, "@BrandID", BrandID);
            return oTable.Rows.Count > 0 ? oTable.Rows[0] : null;
        }

        private SqlCommand NewStockUnitProcedure(string Name, SqlConnection Conn, object[] NamesAndValues)
        {
            SqlCommand oCmd = new SqlCommand(Name, Conn);
            oCmd.CommandType = CommandType.StoredProcedure;
            for (int i = 0; i + 1 < NamesAndValues.Length; i += 2)
                oCmd.Parameters.AddWithValue((string)NamesAndValues[i], NamesAndValues[i + 1] ?? DBNull.Value);
            return oCmd;
        }

        private DataTable FillStockUnitProcedure(string Name, params object[] NamesAndValues)
        {
            DataTable oTable = new DataTable();
            using (SqlConnection oConn = new SqlConnection(ConnectionString))
            using (SqlCommand oCmd = NewStockUnitProcedure(Name, oConn, NamesAndValues))
            {
                new SqlDataAdapter(oCmd).Fill(oTable);
            }
            return oTable;
        }

        private object RunStockUnitProcedure(string Name, params object[] NamesAndValues)
        {
            using (SqlConnection oConn = new SqlConnection(ConnectionString))
            using (SqlCommand oCmd = NewStockUnitProcedure(Name, oConn, NamesAndValues))
            {
                oConn.Open();
                return oCmd.ExecuteScalar();
            }
        }
    }
}
