/*
 * Reads and writes shipping zones, shipping methods and shipping branches in a SQL Server database
 * reached through sDataBaseLocation or GetSqlConnection, along with pay terms, sales people, sales
 * territories, order types, business segments, postal codes and purchase-order status codes. Most
 * public methods open their own connection, run text SQL or a stored procedure, and then either
 * map the rows onto library objects or return a raw DataSet. Many write paths end with
 * UpdateUsersLastServerUpdate, which stamps the Users table with the server time. When
 * DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP is set, each write then passes the changed
 * item or ID to a matching Send...Update or Send...Delete method once its SQL has run. Private
 * overloads take a caller's connection, so the public wrappers decide how long that connection
 * lives and, in one case, lock m_oLockObject around the call.
 */
#region Directives
using System;
using System.Data;
using System.Data.SqlClient;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.Scheduling;
using ZALDETIA.ResourceSchedulingDataAccess;
using ZALDETIA.IDataAccess;
using ZALDETIA.ResourceSchedulingClassLibrary;
using ZALDETIA.StockUnitDataAccess;
using ZALDETIA.ApplicationConfiguration;

#endregion



namespace ZALDETIA.RemoteDataAccessSQL
{
    public partial class RemoteDataAccessSQL : ARemoteDataAccessSQL
    {

        #region Shipping Zone

        /// <summary>
        /// Loads one shipping zone by its key and returns a ShippingZone. The query must return
        /// exactly one row for any field to be filled. With zero rows, or more than one, the caller
        /// gets a newly constructed ShippingZone with default values rather than null.
        /// </summary>
        public override ShippingZone GetShippingZone(Guid ID)
        {
            // Created before the query so that the method still has an object to return when no
            // row matches.
            ShippingZone objShippingZone = new ShippingZone();


            using (SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;

                // The connection is opened here, so the adapter's Fill below uses it as it is and
                // leaves it open until the explicit Close.
                pplusconn.Open();

                // Retrieve the shipping zone.  

                string strSQLcmd = "SELECT ShippingZone.* FROM ShippingZone Where ShippingZoneID = '" + ID.ToString() + "'";

                using (SqlCommand catcmd = new SqlCommand(strSQLcmd, pplusconn))
                {

                    catcmd.CommandType = CommandType.Text;
                    catcmd.CommandTimeout = CommandTimeOut;

                    SqlDataAdapter daShippingZone = new SqlDataAdapter(catcmd);
                    DataSet dsDataSet = new DataSet();
                    // Fill places the result into a table named ShippingZone, and Tables[0] below
                    // refers to that table because the DataSet starts out empty.
                    daShippingZone.Fill(dsDataSet, "ShippingZone");

                    // Only a single match is mapped. For example, an ID with no row gives Count 0,
                    // and the default object is returned unchanged.
                    if (dsDataSet.Tables[0].Rows.Count == 1)
                    {
                        DataRow oDataRow = dsDataSet.Tables[0].Rows[0];
                        // ShippingZoneID and Name are cast directly, so a DBNull in either column
                        // would throw InvalidCastException. Notes is the only column here that is
                        // checked for null.
                        objShippingZone.ShippingZoneID = (Guid)oDataRow["ShippingZoneID"];
                        objShippingZone.Name = (String)oDataRow["Name"];
                        if (oDataRow["Notes"] != DBNull.Value)
                        {
                            objShippingZone.Notes = (String)oDataRow["Notes"];
                        }
                    }
                    pplusconn.Close();
                }
            }
            return objShippingZone;
        }



        /// <summary>
        /// Reads every shipping zone through a connection supplied by the caller, who owns it and
        /// disposes of it. The rows come back sorted by Name.
        /// </summary>
        private ShippingZoneList GetShippingZoneList(SqlConnection pplusConn)
        {
            ShippingZoneList oShippingZoneList = new ShippingZoneList();

            // Retrieve the shipping zones
            SqlCommand catcmd = new SqlCommand(
                "SELECT ShippingZoneID, Name, Notes FROM ShippingZone ORDER BY Name",
                pplusConn);

            // The reader reads columns by ordinal, so positions 0, 1 and 2 must stay in step with
            // the order of ShippingZoneID, Name and Notes in the SELECT above.
            using (SqlDataReader reader = catcmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    ShippingZone oShippingZone = new ShippingZone();

                    // Each column is checked for NULL before it is read. A NULL column leaves that
                    // property at whatever default the ShippingZone constructor gives it, instead
                    // of throwing.
                    if (!reader.IsDBNull(0))
                        oShippingZone.ShippingZoneID = reader.GetGuid(0);

                    if (!reader.IsDBNull(1))
                        oShippingZone.Name = reader.GetString(1);

                    if (!reader.IsDBNull(2))
                        oShippingZone.Notes = reader.GetString(2);

                    oShippingZoneList.Add(oShippingZone);
                }
            }

            return oShippingZoneList;
        }

        /// <summary>
        /// Public entry point that wraps the private overload. It holds m_oLockObject for the whole
        /// query, so the read runs one at a time with any other code in the class that locks the
        /// same object.
        /// </summary>
        public override ShippingZoneList GetShippingZoneList()
        {
            lock (m_oLockObject)
            {
                // The using disposes of the connection after the list has been built, because the
                // private overload reads everything before it returns.
                using (SqlConnection pplusConn = GetSqlConnection())
                {
                    return GetShippingZoneList(pplusConn);

                }
            }
        }


        /// <summary>
        /// Returns every ShippingZone column as a raw DataSet whose single table is named
        /// ShippingZone, sorted by Name, for callers that bind to table data rather than to
        /// ShippingZoneList.
        /// </summary>
        public override DataSet GetShippingZones()
        {
            DataSet oDataSet;

            using (SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;


                pplusconn.Open();

                using (SqlCommand catcmd = new SqlCommand("SELECT ShippingZone.* FROM ShippingZone ORDER BY Name", pplusconn))
                {
                    catcmd.CommandType = CommandType.Text;
                    catcmd.CommandTimeout = CommandTimeOut;

                    SqlDataAdapter daShippingZone = new SqlDataAdapter(catcmd);

                    oDataSet = new DataSet();

                    daShippingZone.Fill(oDataSet, "ShippingZone");

                    pplusconn.Close();
                }

            }
            return oDataSet;
        }

        #endregion



        #region Shipping Methods

        /// <summary>
        /// Loads one shipping method by its key. As with GetShippingZone, a missing or duplicated
        /// row leaves the newly constructed object at its defaults.
        /// </summary>
        public override ShippingMethod GetShippingMethod(Guid ID)
        {
            ShippingMethod objShippingMethod = new ShippingMethod();


            using (SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;

                pplusconn.Open();

                // Retrieve the shipping method.  

                string strSQLcmd = "SELECT ShippingMethods.* FROM ShippingMethods where ShippingMethodID = '" + ID.ToString() + "'";
                using (SqlCommand catcmd = new SqlCommand(strSQLcmd, pplusconn))
                {
                    catcmd.CommandType = CommandType.Text;
                    catcmd.CommandTimeout = CommandTimeOut;

                    SqlDataAdapter daShippingMethods = new SqlDataAdapter(catcmd);
                    DataSet dsDataSet = new DataSet();
                    // The table is named ShippingMethods. Tables[0] is that table, since the
                    // DataSet was empty before Fill.
                    daShippingMethods.Fill(dsDataSet, "ShippingMethods");
                    if (dsDataSet.Tables[0].Rows.Count == 1)
                    {
                        DataRow oDataRow = dsDataSet.Tables[0].Rows[0];

                        // AlwaysVisible, UseCalender and VisibleToConsumer go through
                        // Convert.ToBoolean, which accepts a bit value or any numeric value, where
                        // nonzero means true. A DBNull in any of them would throw, because they
                        // are not null-checked.
                        objShippingMethod.AlwaysVisible = Convert.ToBoolean(oDataRow["AlwaysVisible"]);
                        objShippingMethod.Name = (String)oDataRow["Name"];

                        if (oDataRow["Notes"] != DBNull.Value)
                        {
                            objShippingMethod.Notes = (String)oDataRow["Notes"];
                        }

                        // The stored columns ExtraData1 and ExtraData2 map to AccountingNote and
                        // FreightCode. GetShippingMethods uses the same mapping, so the two
                        // readers agree.
                        if (oDataRow["ExtraData1"] != DBNull.Value)
                        {
                            objShippingMethod.AccountingNote = (String)oDataRow["ExtraData1"];
                        }

                        if (oDataRow["ExtraData2"] != DBNull.Value)
                        {
                            objShippingMethod.FreightCode = (String)oDataRow["ExtraData2"];
                        }
                        objShippingMethod.ShippingMethodID = (Guid)oDataRow["ShippingMethodID"];
                        // The double cast first unboxes the column as an int and then converts it
                        // to ShippingInfoTypes. The column value must therefore box as exactly an
                        // int, or the unboxing throws InvalidCastException.
                        objShippingMethod.TrackingNumberType = (ShippingInfoTypes)(int)oDataRow["TrackingNumberType"];
                        objShippingMethod.TruckingMethodType = (ShippingInfoTypes)(int)oDataRow["TruckingMethodType"];
                        objShippingMethod.UseCalender = Convert.ToBoolean(oDataRow["UseCalender"]);
                        objShippingMethod.VisibleToConsumer = Convert.ToBoolean(oDataRow["VisibleToConsumer"]);

                        // NeedTrailer and DefaultFOB may be NULL. In that case the ShippingMethod
                        // keeps its own defaults for them.
                        if (oDataRow["NeedTrailer"] != DBNull.Value)
                        {
                            objShippingMethod.NeedTrailer = Convert.ToBoolean(oDataRow["NeedTrailer"]);
                        }

                        if (oDataRow["DefaultFOB"] != DBNull.Value)
                        {
                            // Convert.ToInt32 accepts any numeric column type before the enum
                            // cast. An integer that no FOB member defines is still stored as that
                            // raw value.
                            objShippingMethod.DefaultFOB = (FOB)Convert.ToInt32(oDataRow["DefaultFOB"]);
                        }
                    }
                    pplusconn.Close();
                }
            }
            return objShippingMethod;
        }



        /// <summary>
        /// Builds one SELECT on the fly, from two switches. ClientShippingID decides whether to
        /// filter by visibility to a client shipping address. OnlyVisibleToConsumer decides whether
        /// to keep only methods that consumers can see. The connection comes from the caller, and
        /// results are sorted by Name.
        /// </summary>
        private ShippingMethodList GetShippingMethods(Guid? ClientShippingID, bool OnlyVisibleToConsumer, SqlConnection pplusConn)
        {
            ShippingMethodList oShippingMethodList = new ShippingMethodList();
            SqlCommand catcmd;
            string sQuery = "SELECT SM.ShippingMethodID,SM.Name,SM.Notes,SM.TrackingNumberType,SM.TruckingMethodType,SM.AlwaysVisible,SM.UseCalender,SM.DefaultFOB,SM.ExtraData1,SM.ExtraData2,SM.NeedTrailer";
            // VisibleToConsumer is selected only when the method is not already filtering on it.
            // The reader loop below relies on this and does not read that column in the filtered
            // case.
            if (!OnlyVisibleToConsumer)
            {
                sQuery += ",SM.VisibleToConsumer";
            }

            // A real client shipping address ID, meaning neither null nor Guid.Empty, adds the
            // per-address FOB under the alias RelateFOB. It also adds the LEFT JOIN to the link
            // table, so that methods with no link row still come back with a NULL there.
            if (ClientShippingID != null && ClientShippingID != Guid.Empty)
            {
                sQuery += ",CSASM.DefaultFOB AS RelateFOB";
            }

            sQuery += " FROM ShippingMethods SM";

            if (ClientShippingID != null && ClientShippingID != Guid.Empty)
            {
                // The join condition carries the address ID as a parameter. That is why the
                // parameter is added further down only under this same condition.
                sQuery += " LEFT OUTER JOIN ClientShippingAddrToShipMethod CSASM ON (CSASM.ShippingMethodID = SM.ShippingMethodID AND CSASM.ClientShipAddrID = @ClientShipAddrID)";
            }

            // Tracks whether WHERE has already been written, so that the second filter is added
            // with AND instead of a second WHERE.
            bool showWhereClause = false;
            if (OnlyVisibleToConsumer)
            {
                if (showWhereClause)
                    sQuery += " AND ";
                else
                {
                    sQuery += " WHERE ";
                    showWhereClause = true;
                }
                sQuery += "(SM.VisibleToConsumer = 1)";
            }

            // This test is on null alone, unlike the earlier ones. With Guid.Empty the query gets
            // the filter "(SM.AlwaysVisible = 1)" and no join. With a real ID it gets
            // "(SM.AlwaysVisible = 1 OR CSASM.ShippingMethodID IS NOT NULL)". With null there is
            // no visibility filter at all.
            if (ClientShippingID != null)
            {
                if (showWhereClause)
                    sQuery += " AND ";
                else
                {
                    sQuery += " WHERE ";
                    showWhereClause = true;
                }
                sQuery += "(SM.AlwaysVisible = 1";
                if (ClientShippingID != Guid.Empty)
                {
                    sQuery += " OR CSASM.ShippingMethodID IS NOT NULL";
                }
                sQuery += ")";
            }

            // Worked example: a real ID with OnlyVisibleToConsumer true gives "... FROM
            // ShippingMethods SM LEFT OUTER JOIN ... WHERE (SM.VisibleToConsumer = 1) AND
            // (SM.AlwaysVisible = 1 OR CSASM.ShippingMethodID IS NOT NULL) ORDER BY SM.Name".
            sQuery += " ORDER BY SM.Name";

            catcmd = new SqlCommand(sQuery, pplusConn);
            catcmd.CommandType = CommandType.Text;
            catcmd.CommandTimeout = CommandTimeOut;

            // This must use the same condition as the join above. Otherwise the @ClientShipAddrID
            // placeholder would be referenced without a value, or a parameter would be supplied
            // that the query never uses.
            if (ClientShippingID != null && ClientShippingID != Guid.Empty)
            {
                SqlParameter param = new SqlParameter("@ClientShipAddrID", SqlDbType.UniqueIdentifier);
                param.Value = ClientShippingID.Value;
                catcmd.Parameters.Add(param);
            }

            // Retrieve the shipping methods
            using (SqlDataReader reader = catcmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    ShippingMethod shippingMethod = new ShippingMethod();

                    // ShippingMethodID is the only column cast without a null check. The other
                    // columns are read as object and skipped when they hold DBNull.
                    shippingMethod.ShippingMethodID = (Guid)reader["ShippingMethodID"];

                    Object obj = reader["Name"];
                    if (obj != DBNull.Value)
                        shippingMethod.Name = obj.ToString();

                    obj = reader["Notes"];
                    if (obj != DBNull.Value)
                        shippingMethod.Notes = obj.ToString();

                    // In filtered mode the column was not selected, and reading
                    // reader["VisibleToConsumer"] would throw IndexOutOfRangeException. The WHERE
                    // clause already guarantees the value is 1, so it is set to true directly.
                    if (OnlyVisibleToConsumer)
                        shippingMethod.VisibleToConsumer = true;
                    else
                    {
                        obj = reader["VisibleToConsumer"];
                        if (obj != DBNull.Value)
                            shippingMethod.VisibleToConsumer = Convert.ToInt32(obj) == 1;
                    }

                    obj = reader["TrackingNumberType"];
                    if (obj != DBNull.Value)
                        shippingMethod.TrackingNumberType = (ShippingInfoTypes)Convert.ToInt32(obj);

                    obj = reader["TruckingMethodType"];
                    if (obj != DBNull.Value)
                        shippingMethod.TruckingMethodType = (ShippingInfoTypes)Convert.ToInt32(obj);

                    obj = reader["AlwaysVisible"];
                    if (obj != DBNull.Value)
                        shippingMethod.AlwaysVisible = Convert.ToInt32(obj) == 1;

                    obj = reader["UseCalender"];
                    if (obj != DBNull.Value)
                        shippingMethod.UseCalender = Convert.ToInt32(obj) == 1;

                    obj = reader["DefaultFOB"];
                    if (obj != DBNull.Value)
                        shippingMethod.DefaultFOB = (FOB)Convert.ToInt32(obj);

                    obj = reader["ExtraData1"];
                    if (obj != DBNull.Value)
                        shippingMethod.AccountingNote = (string)obj;

                    obj = reader["ExtraData2"];
                    if (obj != DBNull.Value)
                        shippingMethod.FreightCode = (string)obj;

                    obj = reader["NeedTrailer"];
                    if (obj != DBNull.Value)
                        shippingMethod.NeedTrailer = Convert.ToBoolean(obj);

                    // RelateFOB exists in the result only when the join was added, so this read is
                    // guarded by the same condition. The value comes from the link table, and a
                    // NULL there leaves ShippingAddressDefaultFOB unset.
                    if (ClientShippingID != null && ClientShippingID != Guid.Empty)
                    {
                        obj = reader["RelateFOB"];
                        if (obj != DBNull.Value)
                            shippingMethod.ShippingAddressDefaultFOB = (FOB)Convert.ToInt32(obj);
                    }

                    oShippingMethodList.Add(shippingMethod);
                }
            }

            return oShippingMethodList;
        }

        /// <summary>
        /// Public wrapper that opens a connection with GetSqlConnection, disposes of it once the
        /// list has been read, and takes no lock.
        /// </summary>
        public override ShippingMethodList GetShippingMethods(Guid? ClientShippingID, bool OnlyVisibleToConsumer)
        {
            using (SqlConnection pplusConn = GetSqlConnection())
            {
                return GetShippingMethods(ClientShippingID, OnlyVisibleToConsumer, pplusConn);
            }
        }

        #endregion


        #region Shipping Branches

        /// <summary>
        /// Removes one shipping branch row and stamps Users. When ERP sync is configured, it then
        /// reports the ID through SendShippingBranchDelete, whether or not a row actually existed.
        /// </summary>
        public override void DeleteShippingBranch(Guid ID)
        {
            using (SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;
                pplusconn.Open();

                // Delete from Shipping Branch table

                string strCatCommand = "delete FROM ShippingBranch where ShippingBranchID = '" + ID.ToString() + "'";
                using (SqlCommand cmd = new SqlCommand(strCatCommand, pplusconn))
                {
                    cmd.ExecuteNonQuery();
                    // The Users stamp runs on the same open connection, right after the delete,
                    // but outside any transaction. If the stamp fails, the delete has already been
                    // committed.
                    UpdateUsersLastServerUpdate(pplusconn);
                    pplusconn.Close();
                }
            }

            // The sync call comes after the using block, so it runs only if the database work
            // completed without throwing.
            if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                SendShippingBranchDelete(ID);
        }

        #endregion



        #region Shipping Methods

        /// <summary>
        /// Deletes a shipping method together with its rows in the address-to-method link table,
        /// then stamps Users and, when configured, sends the delete for sync.
        /// </summary>
        public override void DeleteShippingMethod(Guid ID)
        {
            using (SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;

                pplusconn.Open();

                // first delete from the many-to-many as well as anywhere the shipping method is used for relational keys.
                string strCatCommand = "delete FROM ClientShippingAddrToShipMethod where ShippingMethodID = '" + ID.ToString() + "'";
                // The link rows are removed first, so no ClientShippingAddrToShipMethod row is
                // left pointing at a method that has already been deleted.
                using (SqlCommand cmd = new SqlCommand(strCatCommand, pplusconn))
                {
                    cmd.ExecuteNonQuery();
                }

                //now delete from ShippingMethods table
                strCatCommand = "delete FROM ShippingMethods where ShippingMethodID = '" + ID.ToString() + "'";
                // This reuses the same open connection. The two deletes are separate statements
                // with no transaction, so a failure here leaves the link rows already gone.
                using (SqlCommand cmd = new SqlCommand(strCatCommand, pplusconn))
                {
                    cmd.ExecuteNonQuery();
                }

                UpdateUsersLastServerUpdate(pplusconn);
                pplusconn.Close();
            }

            if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                SendShippingMethodDelete(ID);

        }

        #endregion


        #region Shipping Zone

        /// <summary>
        /// Deletes one shipping zone row by its key, stamps Users, and sends the delete for sync
        /// when that is configured. No dependent tables are touched here.
        /// </summary>
        public override void DeleteShippingZone(Guid ID)
        {
            using (SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;
                pplusconn.Open();

                // Delete from ShippingZone table
                string strCatCommand = "delete FROM ShippingZone where ShippingZoneID = '" + ID.ToString() + "'";
                using (SqlCommand cmd = new SqlCommand(strCatCommand, pplusconn))
                {
                    cmd.ExecuteNonQuery();
                }
                UpdateUsersLastServerUpdate(pplusconn);
                pplusconn.Close();
            }

            if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                SendShippingZoneDelete(ID);
        }

        #endregion
        #region Sales People

        /// <summary>
        /// Deletes a sales person: first the client links in ClientsToSalesRep, then the SalesRep
        /// row itself, then the Users stamp and the optional sync notice.
        /// </summary>
        public override void DeleteSalesPerson(Guid ID)
        {
            using (SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;
                pplusconn.Open();

                // Delete from ClientsToSalesRep table
                string strCatCommand = "delete FROM ClientsToSalesRep where SalesRepID = '" + ID.ToString() + "'";
                // Link rows go first, following the same child-then-parent order used for shipping
                // methods and pay terms.
                using (SqlCommand cmd = new SqlCommand(strCatCommand, pplusconn))
                {
                    cmd.ExecuteNonQuery();
                }


                // Delete from SalesRep table
                strCatCommand = "delete FROM SalesRep where SalesRepID = '" + ID.ToString() + "'";
                using (SqlCommand cmd = new SqlCommand(strCatCommand, pplusconn))
                {
                    cmd.ExecuteNonQuery();
                }

                UpdateUsersLastServerUpdate(pplusconn);
                pplusconn.Close();
            }

            if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                SendSalesRepDelete(ID);

        }
        #endregion
        #region Pay Terms

        /// <summary>
        /// Deletes a pay term and every ClientsToPayTerms row that refers to it, in that order, on
        /// one connection and without a transaction. It then stamps Users and sends the delete for
        /// sync when configured.
        /// </summary>
        public override void DeletePayTerm(Guid ID)
        {
            using(SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;

                pplusconn.Open();

                // first delete from the many-to-many as well as anywhere the pay term is used for relational keys.

                // Delete from Client Pay Terms table
                string strCatCommand = "delete FROM ClientsToPayTerms where PayTermsID = '" + ID.ToString() + "'";
                using(SqlCommand cmd = new SqlCommand(strCatCommand, pplusconn))
                {
                    cmd.ExecuteNonQuery();
                }

                // Delete from Pay Terms table
                strCatCommand = "delete FROM PayTerms where PayTermsID = '" + ID.ToString() + "'";
                using(SqlCommand cmd = new SqlCommand(strCatCommand, pplusconn))
                {
                    cmd.ExecuteNonQuery();
                }
                UpdateUsersLastServerUpdate(pplusconn);
                pplusconn.Close();
            }

            if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                SendPayTermsDelete(ID);
        }
        #endregion


        #region Misc deletes
        /// <summary>
        /// These helpers delete link rows through a connection the caller has already opened. They
        /// neither close it nor stamp Users, so the caller chooses when the Users stamp happens.
        /// </summary>
        private void DeleteClientShipToShipMethods(SqlConnection pplusConn
            , Guid ClientShipID)
        {
            // Delete from ClientShippingAddrToShipMethod table
            string strCatCommand = "delete FROM ClientShippingAddrToShipMethod where ClientShipAddrID = '" + ClientShipID.ToString() + "'";

            using (SqlCommand cmd = new SqlCommand(strCatCommand, pplusConn))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes every sales-rep link for one client. It keys on ClientID, whereas
        /// DeleteSalesPerson keys on SalesRepID.
        /// </summary>
        private void DeleteClientToSalesRep(SqlConnection pplusConn
            , Guid ClientID)
        {
            // Delete from ClientsToSalesRep table
            string strCatCommand = "delete FROM ClientsToSalesRep where ClientID = '" + ClientID.ToString() + "'";

            using (SqlCommand cmd = new SqlCommand(strCatCommand, pplusConn))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes every pay-term link for one client, on the caller's open connection.
        /// </summary>
        private void DeleteClientToPayTerms(SqlConnection pplusConn
            , Guid ClientID)
        {
            // Delete from ClientsToPayTerms table
            string strCatCommand = "delete FROM ClientsToPayTerms where ClientID = '" + ClientID.ToString() + "'";
            using (SqlCommand cmd = new SqlCommand(strCatCommand, pplusConn))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Shorthand for the common case: stamp every Users row, with no transaction.
        /// </summary>
        private void UpdateUsersLastServerUpdate(SqlConnection pplusConn)
        {
            UpdateUsersLastServerUpdate(pplusConn, false, null);
        }
        
        /// <summary>
        /// Sets Users.LastUpdated to the database server's GetDate() value. With externalOnly true,
        /// only rows whose Manufacturer is NULL or 0 are stamped. For example, a row with
        /// Manufacturer = 1 is left untouched.
        /// </summary>
        private void UpdateUsersLastServerUpdate(SqlConnection conn, Boolean externalOnly, SqlTransaction trans)
        {
            string sUpdateSQL = "UPDATE Users SET LastUpdated = GetDate()";

            if (externalOnly)
                sUpdateSQL += " WHERE Manufacturer IS NULL OR Manufacturer = 0";

            using (SqlCommand cmdUpdate = CreateCommand(conn, sUpdateSQL, CommandType.Text))
            {
                // When the connection has a local transaction open, SqlClient refuses to run a
                // command on it unless the command is given that transaction. Passing trans
                // through lets the stamp commit or roll back along with the caller's work.
                if (trans != null)
                    cmdUpdate.Transaction = trans;

                cmdUpdate.ExecuteNonQuery();
            }
        }


        #endregion
        #region Postal Codes
        /// <summary>
        /// Looks up PostalCodeMaster rows for one postal code and returns them in a DataSet whose
        /// table is named PostalCodeMaster.
        /// </summary>
        public override DataSet GetPostalCodes(string PostalCode)
        {
            DataSet PostalCodeMasterDataset;
            using(SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;


                pplusconn.Open();


                // Retrieve the postal codes.  
                using(SqlCommand catcmd = new SqlCommand("select * from PostalCodeMaster where PostalCode = @PostalCode", pplusconn))
                {
                    catcmd.CommandType = CommandType.Text;
                    // A null postal code is sent as an empty string, not as SQL NULL. The query
                    // then compares against '' and does not fail on a missing parameter value.
                    catcmd.Parameters.AddWithValue("@PostalCode", (object)PostalCode ?? string.Empty);
                    PostalCodeMasterDataset = new DataSet();
                    // Any exception from Fill is caught. An empty PostalCodeMaster table is then
                    // added so that callers still find a table to index. Open and Close happen
                    // outside this try, so connection failures still throw.
                    try
                    {
                        SqlDataAdapter daPostalCodeMaster = new SqlDataAdapter(catcmd);
                        daPostalCodeMaster.Fill(PostalCodeMasterDataset, "PostalCodeMaster");
                    }
                    catch
                    {
                        PostalCodeMasterDataset.Tables.Add("PostalCodeMaster");

                    }

                    pplusconn.Close();
                }
            }
            return PostalCodeMasterDataset;
        }
        #endregion

        /// <summary>
        /// Reads every purchase-order line-item status code as ID and Name pairs, in whatever order
        /// the database returns them, since there is no ORDER BY.
        /// </summary>
        public override POLineItemStatusCodeList GetPOLineItemStatusCodes()
        {
            POLineItemStatusCodeList oPOLineItemStatusCodes = new POLineItemStatusCodeList();

            using (SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;
                pplusconn.Open();

                // Retrieve the LineItemStatusCodes.
                using (SqlCommand catcmd = new SqlCommand("SELECT ID, Name FROM POLineItemStatusCodes", pplusconn))
                {
                    catcmd.CommandType = CommandType.Text;
                    catcmd.CommandTimeout = CommandTimeOut;

                    using (SqlDataReader reader = catcmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            POLineItemStatusCode code = new POLineItemStatusCode();
                            
                            // GetInt32 and GetString throw on NULL, so both columns must be
                            // non-null and ID must be an int column for the read to succeed.
                            code.ID = reader.GetInt32(0);
                            code.Name = reader.GetString(1);

                            oPOLineItemStatusCodes.Add(code);
                        }

                        reader.Close();
                        pplusconn.Close();
                    }
                }
            }
            return oPOLineItemStatusCodes;
        }

        #region POHeaderStatusCodes
        /// <summary>
        /// Reads the PO header status codes. They are returned in the same POLineItemStatusCodeList
        /// type as the line-item codes, because both tables have the same ID and Name shape.
        /// </summary>
        public override POLineItemStatusCodeList GetPOHeaderStatusCodes()
        {
            POLineItemStatusCodeList oPOHeaderStatusCodeList = new POLineItemStatusCodeList();

            using (SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;
                pplusconn.Open();

                // Retrieve the HeaderStatusCodes.
                using (SqlCommand catcmd = new SqlCommand("SELECT ID, Name FROM POHeaderStatusCodes", pplusconn))
                {
                    catcmd.CommandType = CommandType.Text;
                    catcmd.CommandTimeout = CommandTimeOut;

                    using (SqlDataReader reader = catcmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            POLineItemStatusCode code = new POLineItemStatusCode();

                            code.ID = reader.GetInt32(0);
                            code.Name = reader.GetString(1);

                            oPOHeaderStatusCodeList.Add(code);
                        }

                        reader.Close();
                        pplusconn.Close();
                    }
                }
            }
            return oPOHeaderStatusCodeList;
        }
        #endregion

        /// <summary>
        /// Inserts or updates one pay term. It loads the row by key through an adapter whose
        /// SqlCommandBuilder generates the INSERT and UPDATE statements, copies the payTerm fields
        /// onto that row, and calls Update. It then stamps Users and sends the update for sync when
        /// configured.
        /// </summary>
        public override void SavePayTerm(PayTerms payTerm)
        {
            DataSet oDataSet;
            DataRow oDataRow;
            Boolean bExists = false;
            using(SqlConnection pplusconn = new SqlConnection())
            {
                // Set and Open the connection.  
                pplusconn.ConnectionString = sDataBaseLocation;

                pplusconn.Open();

                // Retrieve the pay term.  

                using(SqlCommand catcmd = new SqlCommand("SELECT PayTerms.* FROM PayTerms where PayTermsID = '" + payTerm.PayTermsID.ToString() + "'", pplusconn))
                {
                    catcmd.CommandType = CommandType.Text;
                    catcmd.CommandTimeout = CommandTimeOut;


                    SqlDataAdapter daPayTerms = new SqlDataAdapter(catcmd);
                    // The builder has to be attached before Update runs so that the adapter can
                    // produce INSERT and UPDATE commands from the SELECT. Those generated commands
                    // rely on the selected table having a key.
                    SqlCommandBuilder daCommands = new SqlCommandBuilder(daPayTerms);
                    // AddWithKey brings the table's key information into the DataTable along with
                    // the data.
                    daPayTerms.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    oDataSet = new DataSet();
                    daPayTerms.Fill(oDataSet, "PayTerms");

                    // An existing row is edited in place, and its RowState becomes Modified.
                    // Otherwise a detached new row is filled and added further down, and it
                    // becomes Added.
                    if(oDataSet.Tables[0].Rows.Count > 0)
                    {
                        oDataRow = oDataSet.Tables[0].Rows[0];
                        bExists = true;
                    }
                    else
                    {
                        oDataRow = oDataSet.Tables[0].NewRow();
                    }

                    oDataRow["PayTermsID"] = payTerm.PayTermsID;
                    oDataRow["PayTermsCode"] = payTerm.PayTermsCode;
                    oDataRow["AlwaysVisible"] = Convert.ToInt32(payTerm.AlwaysVisible);

                    // Abbrev, Terms and Notes must not be null, because Trim is called on them
                    // directly. Strings that are blank or contain only whitespace are stored as
                    // DBNull. For example, "  " becomes NULL, while " 30 " is stored untrimmed.
                    if(payTerm.Abbrev.Trim().Length > 0)
                        oDataRow["Abbrev"] = payTerm.Abbrev;
                    else
                        oDataRow["Abbrev"] = DBNull.Value;

                    if(payTerm.Terms.Trim().Length > 0)
                        oDataRow["Terms"] = payTerm.Terms;
                    else
                        oDataRow["Terms"] = DBNull.Value;

                    if(payTerm.Notes.Trim().Length > 0)
                        oDataRow["Notes"] = payTerm.Notes;
                    else
                        oDataRow["Notes"] = DBNull.Value;

                    oDataRow["DiscountPct"] = payTerm.DiscountPct;
                    oDataRow["DiscountDay"] = payTerm.DiscountDay;
                    oDataRow["InvoiceDay"] = payTerm.InvoiceDay;

                    // A new row is attached only after all of its fields are set. Adding it
                    // changes its RowState to Added, so Update issues an INSERT. An existing row
                    // that was edited is sent as an UPDATE instead.
                    if(bExists == false)
                        oDataSet.Tables[0].Rows.Add(oDataRow);

                    daPayTerms.Update(oDataSet, "PayTerms");
                    UpdateUsersLastServerUpdate(pplusconn);
                    pplusconn.Close();
                }
            }

            if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                SendPayTermsUpdate(payTerm);
        }

        #region Sales Territory
        /// <summary>
        /// Upserts one sales territory with a single SQL batch. The batch returns the territory's
        /// ID, and that ID is written back onto the object passed in. The method then stamps Users
        /// and sends the update for sync when configured.
        /// </summary>
        public override void SaveSalesTerritory(SalesTerritory salesTerritory)
        {
            // When the ID already exists, the batch updates the Name and selects that same ID
            // back. Otherwise it inserts only the Name, lets the database assign the key, and
            // selects SCOPE_IDENTITY(). For example, an ID of 0 that has no row leads to an
            // insert, and if the new key is 17, salesTerritory.ID becomes 17.
            string sSQL = @"  IF EXISTS (SELECT TOP 1 ID FROM SalesTerritories WHERE ID = @ID)
                                BEGIN
	                                UPDATE SalesTerritories SET Name = @Name WHERE ID = @ID
	                                SELECT @ID
                                END
                                ELSE
                                BEGIN
	                                INSERT INTO SalesTerritories (Name) VALUES (@Name)
	                                SELECT SCOPE_IDENTITY()
                                END";

            using (SqlConnection pplusConn = GetSqlConnection())
            {
                using (SqlCommand cmd = new SqlCommand(sSQL, pplusConn))
                {
                    cmd.CommandTimeout = CommandTimeOut;

                    cmd.Parameters.AddWithValue("ID", salesTerritory.ID);
                    // Name must not be null, because Trim is called on it. A Name that is blank
                    // after trimming is sent as DBNull. Any other Name is stored trimmed.
                    cmd.Parameters.AddWithValue("Name", (salesTerritory.Name.Trim().Length > 0 ? salesTerritory.Name.Trim() : (object)DBNull.Value));

                    object oReturn = cmd.ExecuteScalar();
                    // SCOPE_IDENTITY() comes back as a decimal, and Convert.ToInt32 turns it into
                    // an int for the ID property. A null scalar leaves the ID unchanged.
                    if (oReturn != null)
                        salesTerritory.ID = Convert.ToInt32(oReturn);
                }

                UpdateUsersLastServerUpdate(pplusConn);
            }

            if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                SendSalesTerritoryUpdate(salesTerritory);
        }

        /// <summary>
        /// Removes a sales territory by its integer ID. It then clears that territory from Clients
        /// and SalesRep by setting their SalesTerritoryID to NULL. These are three separate
        /// statements on one connection, with no transaction.
        /// </summary>
        public override void DeleteSalesTerritory(int salesTerritoryID)
        {
            using (SqlConnection pplusConn = new SqlConnection())
            {
                pplusConn.ConnectionString = sDataBaseLocation;
                pplusConn.Open();

                using (SqlCommand cmdDelete = new SqlCommand("DELETE FROM SalesTerritories WHERE ID = " + salesTerritoryID, pplusConn))
                {
                    cmdDelete.ExecuteNonQuery();
                }

                // Clearing these references keeps clients and sales reps from pointing at a
                // territory ID that no longer exists. Because the delete runs first, a failure
                // here leaves the territory gone but the references still in place.
                using (SqlCommand cmdUpdate = new SqlCommand("UPDATE Clients SET SalesTerritoryID = NULL WHERE SalesTerritoryID = " + salesTerritoryID, pplusConn))
                {
                    cmdUpdate.ExecuteNonQuery();
                }

                using (SqlCommand cmdUpdate = new SqlCommand("UPDATE SalesRep SET SalesTerritoryID = NULL WHERE SalesTerritoryID = " + salesTerritoryID, pplusConn))
                {
                    cmdUpdate.ExecuteNonQuery();
                }

                UpdateUsersLastServerUpdate(pplusConn);
                pplusConn.Close();
            }

            if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                SendSalesTerritoryDelete(salesTerritoryID);
        }
        #endregion

        #region OrderType

        /// <summary>
        /// Saves an order type through the AddEditOrderTypes stored procedure. An ID of -1 marks a
        /// new record, and the procedure's scalar result then becomes the object's ID. No Users
        /// stamp is issued here.
        /// </summary>
        public override void SaveOrderType(OrderType orderType)
        {
            using (SqlConnection pplusConn = GetSqlConnection())
            {
                using (SqlCommand cmd = new SqlCommand("AddEditOrderTypes", pplusConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.AddWithValue("@ID", orderType.ID);
                    cmd.Parameters.AddWithValue("@Name", orderType.DisplayName.Trim());
                    cmd.Parameters.AddWithValue("@IsDefault", orderType.IsDefault);
                    cmd.Parameters.AddWithValue("@HardcodedType", orderType.HardcodedType);
                    // RequiresRetention is always sent as DBNull, whatever the OrderType holds.
                    cmd.Parameters.AddWithValue("@RequiresRetention", DBNull.Value);
                    cmd.Parameters.AddWithValue("@SecuritySetting", orderType.SecuritySetting);

                    object oReturn = cmd.ExecuteScalar();

                    // The returned value is taken only for new records with ID -1. Existing
                    // records keep their ID even if the procedure returns something. The value
                    // goes through ToString before conversion, so a string or any numeric type can
                    // be parsed.
                    if (orderType.ID == -1 && oReturn != DBNull.Value)
                        orderType.ID = Convert.ToInt32(oReturn.ToString());
                }
            }

            if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                SendOrderTypeUpdate(orderType);
        }

        /// <summary>
        /// Deletes an order type through the DeleteOrderTypes stored procedure. When sync is
        /// configured, the delete is sent while the connection is still held, right after the
        /// procedure runs.
        /// </summary>
        public override void DeleteOrderType(Int32 orderTypeID)
        {
            using (SqlConnection pplusConn = GetSqlConnection())
            {
                using (SqlCommand cmd = new SqlCommand("DeleteOrderTypes", pplusConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@ID", orderTypeID);

                    cmd.ExecuteNonQuery();

                    if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                        SendOrderTypeDelete(orderTypeID);
                }
            }
        }


        #endregion

        #region Business Segment

        /// <summary>
        /// Saves a business segment through the AddEditBusinessSegments stored procedure, using the
        /// same -1 new-record rule as SaveOrderType. Name is trimmed and must not be null, while
        /// Code is passed as it is. The new ID is written back and, when configured, the update is
        /// sent for sync.
        /// </summary>
        public override void SaveBusinessSegment(BusinessSegment businessSegment)
        {
            using (SqlConnection pplusConn = GetSqlConnection())
            {
                using (SqlCommand cmd = new SqlCommand("AddEditBusinessSegments", pplusConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.AddWithValue("@ID", businessSegment.ID);
                    cmd.Parameters.AddWithValue("@Name", businessSegment.Name.Trim());
                    cmd.Parameters.AddWithValue("@Code", businessSegment.Code);
                    cmd.Parameters.AddWithValue("@IsDefault", businessSegment.IsDefault);
                    cmd.Parameters.AddWithValue("@SecuritySetting", businessSegment.SecuritySetting);

                    object oReturn = cmd.ExecuteScalar();

                    // Only a new segment with ID -1 takes the ID returned by the procedure. For
                    // example, a return of 5 sets businessSegment.ID to 5, while a DBNull result
                    // leaves it at -1.
                    if (businessSegment.ID == -1 && oReturn != DBNull.Value)
                        businessSegment.ID = Convert.ToInt32(oReturn.ToString());
                }
            }

            if (m_oAppConfig.DataSyncConfiguration.SyncQuoteHeaderFieldDataToERP)
                SendBusinessSegmentUpdate(businessSegment);
        }
        #endregion
    }
}
