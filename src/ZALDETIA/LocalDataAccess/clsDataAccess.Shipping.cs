// Part of clsDataAccess written from its callers (customer add-ons TelreRex and WelviVex, parts 037
// and 040): shipping zones and branches, business segments, client ship addresses, sales reps.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using ZALDETIA.CommonLibrary;

namespace ZALDETIA.LocalDataAccess
{
    public partial class clsDataAccess
    {
        /// <summary>Every shipping zone, by name.</summary>
        public ShippingZoneList GetShippingZoneList()
        {
            ShippingZoneList list = new ShippingZoneList();
            foreach (DataRow row in ReadTable("SELECT ShippingZoneID, Name, Notes FROM ShippingZone ORDER BY Name").Rows)
            {
                // The ID is rebuilt from its text form, so any row whose ID is NULL or not a GUID
                // makes the whole call throw a FormatException.
                list.Add(new ShippingZone { ShippingZoneID = new Guid(row["ShippingZoneID"].ToString()), Name = row["Name"] as string, Notes = row["Notes"] as string });
            }
            return list;
        }

        /// <summary>Every shipping branch with its address, by name.</summary>
        public ShippingBranchList GetShippingBranches()
        {
            ShippingBranchList list = new ShippingBranchList();
            // SELECT * ties this to the column names read below; if one is missing, the DataRow
            // indexer throws instead of giving null, while a DBNull value becomes null through "as
            // string".
            foreach (DataRow row in ReadTable("SELECT * FROM ShippingBranch ORDER BY Name").Rows)
            {
                list.Add(new ShippingBranch
                {
                    ShippingBranchID = new Guid(row["ShippingBranchID"].ToString()),
                    Name = row["Name"] as string,
                    Address1 = row["Address1"] as string,
                    Address2 = row["Address2"] as string,
                    City = row["City"] as string,
                    State = row["State"] as string,
                    Zip = row["Zip"] as string,
                    Phone = row["Phone"] as string
                });
            }
            return list;
        }

        /// <summary>The business segments with the code given; every segment for none.</summary>
        public BusinessSegmentList GetBusinessSegments(string Code)
        {
            BusinessSegmentList list = new BusinessSegmentList();
            // One parameter serves both tests, so a null Code makes the first test true for every
            // row; an empty string is not NULL and matches only rows whose Code is empty.
            foreach (DataRow row in ReadTable("SELECT BusinessSegmentID, Name, Code FROM BusinessSegments WHERE @p0 IS NULL OR Code = @p0", Code).Rows)
            {
                list.Add(new BusinessSegment { ID = Convert.ToInt32(row["BusinessSegmentID"]), Name = row["Name"] as string, Code = row["Code"] as string });
            }
            return list;
        }

        /// <summary>The client's ship addresses (one table).</summary>
        public DataSet GetClientShipping(Guid ClientID)
        {
            DataSet data = new DataSet();
            // A DataTable can belong to only one DataSet, which is why the fresh table from
            // ReadTable can be added here.
            data.Tables.Add(ReadTable("SELECT * FROM ClientsShipAddresses WHERE ClientID = @p0", ClientID));
            return data;
        }

        /// <summary>The users of the given sales reps (reps with no user give none).</summary>
        public List<Guid> GetUserIDsForSalesPeople(List<Guid> SalesRepIDs)
        {
            List<Guid> users = new List<Guid>();
            // One query runs per rep, in the list's order, so duplicate rep IDs give duplicate
            // user IDs and a null list throws.
            foreach (Guid salesRepID in SalesRepIDs)
            {
                object userID = ExecuteScalar("SELECT UserID FROM SalesRep WHERE SalesRepID = @p0", salesRepID);
                // Reps whose lookup yields null are skipped; the rest keep the input order.
                if (userID != null)
                {
                    users.Add(new Guid(userID.ToString()));
                }
            }
            return users;
        }

        /// <summary>
        /// Every table-based reader here goes through this method: it runs the query under
        /// m_oLockObject on its own connection and copies all rows into a detached table, so
        /// callers walk the rows after the connection is closed.
        /// </summary>
        private DataTable ReadTable(string sql, params object[] values)
        {
            DataTable table = new DataTable();
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, sql, values))
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    // Load reads the reader to its end; the reader is disposed before the
                    // connection, and the lock is released only after both.
                    table.Load(reader);
                }
            }
            return table;
        }
    }
}
