/*
 * Reads quick codes, window set standards, window standards and related catalogue data from SQL
 * Server into domain objects. Each query is either a stored procedure or an inline text query,
 * chosen by comparing m_eCurrentSchemaVersion against fixed schema thresholds. Many methods take
 * the m_sLocker lock, open a connection through GetSQLConnection in a using block, and run their
 * commands one after another on it. Thin wrappers instead pass a fresh connection to
 * DataAccessStatic or to a private overload. GetAllQuickCodes merges four quick code sources into
 * one list, while GetQuickCode searches the same four sources in order and stops at the first that
 * returns a row.
 */
using System;
using System.Collections.Generic;

using ZALDETIA.ParadigmPlus;
using System.Collections;
using ZALDETIA.CommonLibrary;
using System.Data;
using System.Data.SqlClient;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Remote data access implementation.
    /// </summary>
    public partial class RemoteDataAccess : IAppDataAccess
    {
        #region Public Methods

        /// <summary>
        /// Gets all quickcodes.
        /// </summary>
        /// <returns></returns>
        public ZALDETIAArrayList3 GetAllQuickCodes()
        {
            // Holding m_sLocker for the whole method makes it wait on the other methods here that
            // lock the same object. The lock is released only after the list is built and
            // returned.
            lock(m_sLocker)
            {
                QuickCode x;
                // oCodes gathers four sources in a fixed order: window set standards, window set
                // variable standards, window standards, then fully configured quick codes. The
                // list is never re-sorted, so a code found in several sources appears once for
                // each source.
                QuickCodeList oCodes = new QuickCodeList();
                string sql;
                SqlCommand cmd;
                // One reader variable serves all four queries. Each reader is closed before the
                // next ExecuteReader on the same connection, because a SqlConnection without
                // multiple active result sets allows only one open reader.
                SqlDataReader oRead = null;
                // The using block disposes the connection even when a query throws. An exception
                // from the first, third or fourth source reaches the caller and no partial list is
                // returned.
                using(SqlConnection conn = GetSQLConnection())
                {
                    //window set standards
                    if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                    {
                        cmd = new SqlCommand("GetAllQuickCodes", conn);
                        cmd.CommandType = CommandType.StoredProcedure;
                    }
                    else
                    {
                        sql = "select standardid, quickcode, WSID from WindowsetStandards  with (NOLOCK)  where quickcode is not null order by quickcode";
                        cmd = new SqlCommand(sql, conn);
                        cmd.CommandType = CommandType.Text;
                    }
                    oRead = cmd.ExecuteReader();
                    while(oRead.Read())
                    {
                        x = new QuickCode();
                        x.BrandID = m_iCurrentBrandID;
                        // Convert.ToString turns a NULL code into an empty string instead of
                        // throwing. The text query already filters out NULL quick codes.
                        x.Code = Convert.ToString(oRead["QuickCode"]);
                        // The direct Guid cast throws on a NULL StandardID. The fully configured
                        // source further down checks for DBNull before casting.
                        x.ID = (System.Guid)oRead["StandardID"];
                        x.QuickCodeType = QuickCodeTypes.WindowSetStandard;
                        x.StopAtLayout = false;
                        // Convert.ToInt32 throws InvalidCastException on DBNull, so every row of
                        // this source needs a WSID.
                        x.WSID = Convert.ToInt32(oRead["WSID"]);
                        oCodes.Add(x);
                    }
                    oRead.Close();
                    // A failure anywhere in this second source is swallowed and the method carries
                    // on with the window standards. Any variable standards already added before
                    // the exception stay in the list.
                    try
                    {
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                        {
                            cmd = new SqlCommand("GetAllQuickCodesFromWindowsetStandards2", conn);
                            cmd.CommandType = CommandType.StoredProcedure;
                        }
                        else
                        {
                            // The left outer join keeps standards that have no matching group row.
                            // Their GroupName comes back NULL and is left unset by the DBNull
                            // check below.
                            sql = "select standardid, quickcode, WSID, Height, Width, NumberWide, groupname from WindowsetStandards2  with (NOLOCK)  left outer join WindowSetStandardGroup on WindowSetStandardGroup.groupid = WindowsetStandards2.groupid where quickcode is not null order by quickcode";
                            cmd = new SqlCommand(sql, conn);
                            cmd.CommandType = CommandType.Text;
                        }
                        oRead = cmd.ExecuteReader();
                        while(oRead.Read())
                        {
                            x = new QuickCode();
                            x.BrandID = m_iCurrentBrandID;
                            x.Code = Convert.ToString(oRead["QuickCode"]);
                            x.ID = (System.Guid)oRead["StandardID"];
                            x.QuickCodeType = QuickCodeTypes.WindowSetVariableStandard;
                            x.StopAtLayout = false;
                            x.WSID = Convert.ToInt32(oRead["WSID"]);
                            // Convert.ToSingle narrows Height and Width to float. A NULL value
                            // throws and ends this source through the catch below.
                            x.Height = Convert.ToSingle(oRead["Height"]);
                            x.Width = Convert.ToSingle(oRead["Width"]);
                            x.NumberWide = Convert.ToInt32(oRead["NumberWide"]);
                            if(oRead["GroupName"] != DBNull.Value)
                            {
                                x.GroupName = (string)oRead["GroupName"];
                            }
                            oCodes.Add(x);
                        }
                        oRead.Close();
                    }
                    catch
                    {
                        //do nothing--just skip all in again
                    }
                    if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                    {
                        cmd = new SqlCommand("GetAllQuickCodesFromQuickCode", conn);
                        cmd.CommandType = CommandType.StoredProcedure;
                    }
                    else
                    {
                        // The column list grows with the schema version. The base five columns are
                        // always selected and Description is added from v02Q_v3017. The four tree
                        // columns are added only inside that branch, when v08Q_v3016 is also
                        // reached. For a version passing both checks the text becomes "select
                        // id,code,stopatlayout,WindowSetID,numberwide,Description,TreeID,TreeOrder,ProductTreeImageLocation,ProductTreeDisplayName
                        // from QuickCode with (NOLOCK) order by code".
                        sql = "select id,code,stopatlayout,WindowSetID,numberwide";
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v02Q_v3017)
                        {
                            sql += ",Description";
                            if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Q_v3016)
                            {
                                sql += ",TreeID,TreeOrder,ProductTreeImageLocation,ProductTreeDisplayName";
                            }
                        }
                        sql += " from QuickCode with (NOLOCK) order by code";
                        cmd = new SqlCommand(sql, conn);
                        cmd.CommandType = CommandType.Text;
                    }
                    oRead = cmd.ExecuteReader();
                    while(oRead.Read())
                    {
                        x = new QuickCode();
                        x.BrandID = m_iCurrentBrandID;
                        x.Code = Convert.ToString(oRead["Code"]);
                        x.ID = (System.Guid)oRead["ID"];
                        x.QuickCodeType = QuickCodeTypes.WindowStandard;
                        // This is the only source whose StopAtLayout comes from the database.
                        // Convert.ToBoolean accepts a bit value or any numeric value, where
                        // nonzero means true.
                        x.StopAtLayout = Convert.ToBoolean(oRead["StopAtLayout"]);
                        x.WSID = Convert.ToInt32(oRead["WindowSetID"]);
                        x.NumberWide = Convert.ToInt32(oRead["NumberWide"]);
                        // Description is read from v02Q onward and the tree columns only from
                        // v08Q onward, as the query selects them.
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v02Q_v3017)
                        {
                            if(oRead["Description"] != DBNull.Value)
                            {
                                x.Description = oRead["Description"].ToString();
                            }
                        }
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Q_v3016)
                        {
                            if(oRead["TreeID"] != DBNull.Value)
                            {
                                // The unboxing cast needs the column to be exactly a SQL int. A
                                // smallint or bigint column would throw InvalidCastException and
                                // end the whole method.
                                x.TreeID = (int)oRead["TreeID"];
                            }
                            if(oRead["TreeOrder"] != DBNull.Value)
                            {
                                x.TreeOrder = (int)oRead["TreeOrder"];
                            }
                            if(oRead["ProductTreeImageLocation"] != DBNull.Value)
                            {
                                x.ProductTreeImageRelativePath = oRead["ProductTreeImageLocation"].ToString();
                            }
                            if(oRead["ProductTreeDisplayName"] != DBNull.Value)
                            {
                                x.ProductTreeDisplayName = oRead["ProductTreeDisplayName"].ToString();
                            }
                        }
                        oCodes.Add(x);
                    }
                    oRead.Close();
                    if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                    {
                        cmd = new SqlCommand("GetAllQuickCodesFromFullyConfiguredQuickCodes", conn);
                        cmd.CommandType = CommandType.StoredProcedure;
                    }
                    else
                    {
                        // Description is selected at every schema version here, unlike the
                        // QuickCode table query. Only the tree columns depend on v08Q_v3016.
                        sql = "select ID,QuickCode,Description";
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Q_v3016)
                        {
                            sql += ",TreeID,TreeOrder,ProductTreeImageLocation,ProductTreeDisplayName";
                        }
                        // Only rows with QuickCodeType 1 are read by the text query. The tree
                        // columns are read below only from v08Q onward.
                        sql += " from FullyConfiguredQuickCodes with (NOLOCK) where QuickCodeType = 1";
                        cmd = new SqlCommand(sql, conn);
                        cmd.CommandType = CommandType.Text;
                    }
                    oRead = cmd.ExecuteReader();
                    while(oRead.Read())
                    {
                        x = new QuickCode();
                        x.BrandID = m_iCurrentBrandID;
                        // ToString on a DBNull code gives an empty string, the same result
                        // Convert.ToString gives in the other sources.
                        x.Code = oRead["QuickCode"].ToString();
                        // A NULL ID leaves x.ID at the default value the new QuickCode holds.
                        if(oRead["ID"] != DBNull.Value)
                        {
                            x.ID = (System.Guid)oRead["ID"];
                        }
                        x.QuickCodeType = QuickCodeTypes.FullyConfiguredQuickCode;
                        x.StopAtLayout = false;
                        if(oRead["Description"] != DBNull.Value)
                        {
                            x.Description = oRead["Description"].ToString();
                        }
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Q_v3016)
                        {
                            if(oRead["TreeID"] != DBNull.Value)
                            {
                                x.TreeID = (int)oRead["TreeID"];
                            }
                            if(oRead["TreeOrder"] != DBNull.Value)
                            {
                                x.TreeOrder = (int)oRead["TreeOrder"];
                            }
                            if(oRead["ProductTreeImageLocation"] != DBNull.Value)
                            {
                                x.ProductTreeImageRelativePath = oRead["ProductTreeImageLocation"].ToString();
                            }
                            if(oRead["ProductTreeDisplayName"] != DBNull.Value)
                            {
                                x.ProductTreeDisplayName = oRead["ProductTreeDisplayName"].ToString();
                            }
                        }
                        oCodes.Add(x);
                    }
                    oRead.Close();
                }
                // The connection is already disposed when the list is returned, and the lock is
                // held until the return finishes.
                return oCodes;
            }
        }

        /// <summary>
        /// Gets a single Quickcode based on the code
        /// </summary>
        /// <param name="QuickCode"></param>
        /// <returns></returns>
        public QuickCode GetQuickCode(string QuickCode)
        {
            // The whole lookup, across all four sources, runs under m_sLocker.
            lock(m_sLocker)
            {
                // q stays null until a source returns a row, and each later source is queried only
                // while q is still null. The order (window set standard, variable standard, window
                // standard, fully configured) therefore decides which type wins when a code exists
                // in several tables.
                QuickCode q = null;
                SqlCommand cmd;
                SqlDataReader oRead;
                using(SqlConnection conn = GetSQLConnection())
                {
                    //window set standards
                    if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                    {
                        cmd = new SqlCommand("GetQuickCode", conn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        // The stored procedure branch passes the argument as it is. The text
                        // branches below replace a null argument with string.Empty.
                        SqlParameter pqc = new SqlParameter("@QuickCode", SqlDbType.VarChar);
                        pqc.Value = QuickCode;
                        cmd.Parameters.Add(pqc);
                    }
                    else
                    {
                        cmd = new SqlCommand("select standardid, quickcode, WSID from WindowsetStandards  with (NOLOCK)  where quickcode = @QuickCode", conn);
                        cmd.CommandType = CommandType.Text;
                        // Substituting string.Empty for null makes the equality match rows whose
                        // code is an empty string. It never matches NULL codes, because SQL
                        // equality with NULL is not true.
                        cmd.Parameters.Add("@QuickCode", SqlDbType.VarChar).Value = QuickCode ?? string.Empty;
                    }
                    oRead = cmd.ExecuteReader();
                    // If several rows match, each one replaces q, so the last row read is the one
                    // returned.
                    while(oRead.Read())
                    {
                        // BrandID is not set here. It is stamped once at the end, and only on a
                        // found result.
                        q = new QuickCode();
                        q.Code = Convert.ToString(oRead["QuickCode"]);
                        if(oRead["StandardID"] != DBNull.Value)
                        {
                            q.ID = (System.Guid)oRead["StandardID"];
                        }
                        q.QuickCodeType = QuickCodeTypes.WindowSetStandard;
                        q.StopAtLayout = false;
                        q.WSID = Convert.ToInt32(oRead["WSID"]);
                    }
                    oRead.Close();
                    oRead = null;
                    if(q == null)
                    {
                        //Window Set Variable standards
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                        {
                            cmd = new SqlCommand("GetQuickCode1", conn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            SqlParameter pqc = new SqlParameter("@QuickCode", SqlDbType.VarChar);
                            pqc.Value = QuickCode;
                            cmd.Parameters.Add(pqc);
                        }
                        else
                        {
                            // Unlike GetAllQuickCodes, this query reads no group, so GroupName
                            // stays unset on a variable standard found here.
                            cmd = new SqlCommand("select standardid, quickcode, WSID, Height, Width, numberwide from WindowsetStandards2  with (NOLOCK)  where quickcode = @QuickCode", conn);
                            cmd.CommandType = CommandType.Text;
                            cmd.Parameters.Add("@QuickCode", SqlDbType.VarChar).Value = QuickCode ?? string.Empty;
                        }
                        oRead = cmd.ExecuteReader();
                        while(oRead.Read())
                        {
                            q = new QuickCode();
                            q.Code = Convert.ToString(oRead["QuickCode"]);
                            if(oRead["StandardID"] != DBNull.Value)
                            {
                                q.ID = (System.Guid)oRead["StandardID"];
                            }
                            q.QuickCodeType = QuickCodeTypes.WindowSetVariableStandard;
                            q.StopAtLayout = false;
                            q.WSID = Convert.ToInt32(oRead["WSID"]);
                            q.Height = Convert.ToSingle(oRead["Height"]);
                            q.Width = Convert.ToSingle(oRead["Width"]);
                            q.NumberWide = Convert.ToInt32(oRead["NumberWide"]);
                        }
                        oRead.Close();
                        oRead = null;
                    }
                    // Window Standards
                    if(q == null)
                    {
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                        {
                            cmd = new SqlCommand("GetQuickCode2", conn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            SqlParameter pqc = new SqlParameter("@QuickCode", SqlDbType.VarChar);
                            pqc.Value = QuickCode;
                            cmd.Parameters.Add(pqc);
                        }
                        else
                        {
                            // Only the base columns are read here. Description and the tree fields
                            // stay unset, even on schemas where GetAllQuickCodes fills them.
                            cmd = new SqlCommand("select id, code, stopatlayout, Windowsetid, numberwide from QuickCode  with (NOLOCK)  where code = @QuickCode", conn);
                            cmd.CommandType = CommandType.Text;
                            cmd.Parameters.Add("@QuickCode", SqlDbType.VarChar).Value = QuickCode ?? string.Empty;
                        }
                        oRead = cmd.ExecuteReader();
                        while(oRead.Read())
                        {
                            q = new QuickCode();
                            q.Code = Convert.ToString(oRead["Code"]);
                            if(oRead["ID"] != DBNull.Value)
                            {
                                q.ID = (System.Guid)oRead["ID"];
                            }
                            q.QuickCodeType = QuickCodeTypes.WindowStandard;
                            q.StopAtLayout = Convert.ToBoolean(oRead["StopAtLayout"]);
                            q.WSID = Convert.ToInt32(oRead["WindowSetID"]);
                            q.NumberWide = Convert.ToInt32(oRead["NumberWide"]);
                        }
                        oRead.Close();
                        oRead = null;
                    }
                    // Fully Configured
                    if(q == null)
                    {
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                        {
                            cmd = new SqlCommand("GetQuickCode3", conn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            SqlParameter pqc = new SqlParameter("@QuickCode", SqlDbType.VarChar);
                            pqc.Value = QuickCode;
                            cmd.Parameters.Add(pqc);
                        }
                        else
                        {
                            // Only the ID is selected, so Code is copied from the argument. This
                            // text query has no QuickCodeType filter, unlike the one in
                            // GetAllQuickCodes, so it can find codes that the full list leaves
                            // out.
                            cmd = new SqlCommand("select id from FullyConfiguredQuickCodes  with (NOLOCK)  where QuickCode = @QuickCode", conn);
                            cmd.CommandType = CommandType.Text;
                            cmd.Parameters.Add("@QuickCode", SqlDbType.VarChar).Value = QuickCode ?? string.Empty;
                        }
                        oRead = cmd.ExecuteReader();
                        while(oRead.Read())
                        {
                            q = new QuickCode();
                            q.Code = QuickCode;
                            if(oRead["ID"] != DBNull.Value)
                            {
                                q.ID = (System.Guid)oRead["ID"];
                            }
                            q.QuickCodeType = QuickCodeTypes.FullyConfiguredQuickCode;
                            q.StopAtLayout = false;
                        }
                        oRead.Close();
                        oRead = null;
                    }
                }
                // When no source matched, null is returned and no brand is stamped.
                if(q != null)
                {
                    q.BrandID = m_iCurrentBrandID;
                }
                return q;
            }
        }

        /// <summary>
        /// Gets all non-configured items.
        /// </summary>
        public DataSet GetAllNonConfiguredItems()
        {
            lock(m_sLocker)
            {
                string sSQL;
                DataSet ds;
                using(SqlConnection conn = GetSQLConnection())
                {
                    // Only the procedure name depends on the schema: the unprefixed name from
                    // v08C_v3012 onward, the sp_-prefixed name before that.
                    if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08C_v3012)
                    {
                        sSQL = "GetAllNonConfiguredItems";
                    }
                    else
                    {
                        sSQL = "sp_GetAllNonConfiguredItems";
                    }
                    // SqlDataAdapter.Fill opens the connection if it is closed and returns it to
                    // its earlier state afterwards.
                    SqlDataAdapter da = new SqlDataAdapter(new SqlCommand(sSQL, conn) { CommandType = CommandType.StoredProcedure });
                    ds = new DataSet();
                    // The first result set becomes the NonConfiguredItems table. Any further
                    // result sets get numbered names such as NonConfiguredItems1.
                    da.Fill(ds, "NonConfiguredItems");
                }
                // The DataSet holds its rows in memory, so it stays usable after the connection is
                // disposed.
                return ds;
            }
        }

        /// <summary>
        /// Gets the IDs of the questions that define standards for a window.
        /// </summary>
        /// <returns></returns>
        public System.Collections.ArrayList GetWindowStandardGUIDS(int iWID)
        {
            lock(m_sLocker)
            {
                System.Collections.ArrayList oList = new System.Collections.ArrayList();
                SqlCommand cmd;
                SqlDataReader dr;
                using(SqlConnection conn = GetSQLConnection())
                {
                    // Both branches filter on the same window ID. The text branch keeps only links
                    // with DefinesStandard = 1 that also have a Questions row, because of the
                    // inner join.
                    if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                    {
                        cmd = new SqlCommand("GetWindowStandardGUIDS", conn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        SqlParameter pWID = new SqlParameter("@WindowID", SqlDbType.Int);
                        pWID.Value = iWID;
                        cmd.Parameters.Add(pWID);
                    }
                    else
                    {
                        // The window ID is formatted into the SQL text. DisplayName is selected
                        // but never read by the loop.
                        cmd = new SqlCommand("select WindowsToQuestions.QuestionID as QuestionID, Questions.DisplayName as DisplayName from WindowsToQuestions  with (NOLOCK)  inner join Questions   with (NOLOCK)  on Questions.QuestionID = WindowsToQuestions.QuestionID where WindowsToQuestions.WindowID = " + iWID.ToString() + " and WindowsToQuestions.DefinesStandard = 1", conn);
                        cmd.CommandType = CommandType.Text;
                    }
                    // CommandBehavior.CloseConnection closes the connection when the reader is
                    // disposed. The outer using then disposes a connection that is already closed.
                    using(dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while(dr.Read())
                        {
                            // NULL question IDs are skipped, so the list can be shorter than the
                            // row count. Duplicate IDs are kept.
                            if(dr["QuestionID"] != DBNull.Value)
                            {
                                oList.Add((System.Guid)dr["QuestionID"]);
                            }
                        }
                    }
                }
                // The list holds boxed Guids and is empty when the window has no standard-defining
                // questions.
                return oList;
            }
        }

        /// <summary>The picture of the windowset's series (its path) and the series ID.</summary>
        public string GetSeriesImage(int iWindowsetID, out int iSeriesID)
        {
            // No lock is taken here. The out value and the image path are both produced by
            // DataAccessStatic before the using block disposes the connection.
            using (SqlConnection conn = GetSQLConnection())
            {
                return DataAccessStatic.GetSeriesImage(conn, iWindowsetID, out iSeriesID, m_eCurrentSchemaVersion);
            }
        }

        /// <summary>The version the catalogue was published as.</summary>
        public int GetPublishVersion()
        {
            // Runs without the lock, on a connection used only for this call.
            using (SqlConnection conn = GetSQLConnection())
            {
                return DataAccessStatic.GetPublishVersion(m_eCurrentSchemaVersion, conn);
            }
        }

        /// <summary>
        /// Gets the image file of a Window Set based on the WindowSetID  
        /// </summary>
        /// <param name="WSID">The WindowSet ID</param>
        /// <returns></returns>
        public byte[] GetWindowSetImage(int WSID)
        {
            // The connection and window set ID are passed to DataAccessStatic along with a literal
            // true flag. The byte array is returned after the connection is disposed.
            using(SqlConnection conn = GetSQLConnection())
            {
                return DataAccessStatic.GetWindowSetImage(conn, WSID, true);
            }
        }

        /// <summary>
        /// Delegates to DataAccessStatic with this instance's client info, filter rules and cache
        /// objects. No lock is taken.
        /// </summary>
        public bool IsWindowSetsQuickcodesAtRoot()
        {
            using(SqlConnection conn = GetSQLConnection())
            {
                // m_FilteredWindowSetsCache is passed by ref, so the static helper can replace
                // this instance's cache field during the call.
                return DataAccessStatic.IsWindowSetsQuickcodesAtRoot(conn, true, m_eCurrentSchemaVersion, oClientInfo, ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, null, m_oCache, m_oCacheSettings);
            }
        }

        /// <summary>
        /// Runs a procedure chosen by schema version with the window set ID and collects each row's
        /// NumberWide value into an ArrayList of boxed ints.
        /// </summary>
        public ArrayList GetWindowSetNumberWide(int WindowSetID)
        {
            lock(m_sLocker)
            {
                string sSql;
                DataSet ds;
                ArrayList aList = new ArrayList();
                using(SqlConnection conn = GetSQLConnection())
                {
                    if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08C_v3012)
                    {
                        sSql = "GetWindowSetNumberWide";
                    }
                    else
                    {
                        sSql = "sp_GetWindowSetNumberWide";
                    }
                    SqlCommand cmd = new SqlCommand(sSql, conn) { CommandType = CommandType.StoredProcedure };
                    // The same @WindowSetID parameter name is sent to both procedure names.
                    cmd.Parameters.Add("@WindowSetID", System.Data.SqlDbType.Int).Value = WindowSetID;
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    da.Fill(ds, "NumberWide");
                    // Only the first result set is read. An empty result gives an empty list.
                    if(ds.Tables[0].Rows.Count > 0)
                    {
                        foreach(DataRow x in ds.Tables[0].Rows)
                        {
                            // The unboxing cast needs an int column, and a NULL value throws.
                            // Values keep the procedure's row order, duplicates included.
                            aList.Add((int)x["NumberWide"]);
                        }
                    }
                }
                return aList;
            }
        }

        /// <summary>
        /// Gets the active grille engine.
        /// </summary>
        /// <returns></returns>
        public object GetGrilleEngine()
        {
            // The engine is built and configured entirely under m_sLocker.
            lock(m_sLocker)
            {
                AGrilleEngine ge = null;
                SqlDataReader dr;
                using(SqlConnection conn = GetSQLConnection())
                {
                    using(SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = conn;
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                        {
                            cmd.CommandText = "GetGrilleEngine";
                            cmd.CommandType = CommandType.StoredProcedure;
                        }
                        else
                        {
                            // The text branch returns only engines whose script is not NULL.
                            cmd.CommandText = "select moniker from GrilleEngine  with (NOLOCK)  where script is not null";
                            cmd.CommandType = System.Data.CommandType.Text;
                        }
                        using(dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            // Each row creates a new engine that replaces ge, so with several rows
                            // only the last one is returned. With no rows the method returns null.
                            while(dr.Read())
                            {
                                // The string cast throws on a NULL moniker, and the moniker picks
                                // the class through GetGrilleEngineClass.
                                ge = GetGrilleEngineClass((string)dr["Moniker"]);
                                ge.ParadigmPlusAppConfig = m_oAppConfig;
                                // Engines created here always get RemoteMode true. The rest of
                                // their context comes from this instance's fields.
                                ge.RemoteMode = true;
                                ge.DebugMode = this.debugmode;

                                ge.ConfigNameValues = cnvList;
                                ge.UserSecurityXML = sSecurityXML;
                                ge.UserObject = oUser;
                                ge.clientInfo = oClientInfo;
                                // GetLibraryClass is called again for every row read, not once per
                                // method call.
                                ge.LibraryObject = this.GetLibraryClass();
                                ge.paradigmPerformanceList = ppl;
                                ge.PropertyBag = m_ahPropertyBag;
                            }
                        }
                    }
                }
                return ge;
            }
        }
        /// <summary>
        /// When m_NoPkDLLs is set, the moniker is ignored and a clsGrilleEngine is created
        /// directly. Otherwise the class factory resolves the "grilleengine" kind for the moniker
        /// and the current brand, and the cast throws if the factory returns a different type.
        /// </summary>
        private AGrilleEngine GetGrilleEngineClass(string monikeranddll)
        {
            if(m_NoPkDLLs)
            {
                return new clsGrilleEngine();
            }
            else
            {
                return (ParadigmPlus.AGrilleEngine)moClassFactory.GetObject("grilleengine", monikeranddll, this.m_iCurrentBrandID);
            }
        }
        /// <summary>
        /// Opens one connection for both standard queries and disposes it after the private
        /// overload returns.
        /// </summary>
        public ZALDETIAArrayList3 GetAllWindowSetStandards(int WSID, ZALDETIAArrayList ExcludedGroups)
        {
            using(SqlConnection conn = GetSQLConnection())
            {
                return GetAllWindowSetStandards(WSID, ExcludedGroups, conn);
            }
        }
        /// <summary>
        /// The supplied connection runs both queries. GetGroupIDs opens its own connection, and
        /// GetAllWindowSetStandardsOld, used as the fallback, opens one too.
        /// </summary>
        private ZALDETIAArrayList3 GetAllWindowSetStandards(int WSID, ZALDETIAArrayList ExcludedGroups, SqlConnection pplusConn)
        {
            lock(m_sLocker)
            {
                string sSql;
                StandardList oStdList = new StandardList();
                Standard oStd;
                double temp;
                // Group names are resolved to IDs before the outer try. A failure there reaches
                // the caller instead of triggering the fallback.
                ZALDETIAArrayList list = GetGroupIDs(ExcludedGroups, WSID);
                try
                {
                    // This query is parameterized with @WindowSetID and returns the window set's
                    // fixed standards ordered by name.
                    sSql = "select standardid, width, height, name, hashvalue, VisibleInConfigurator, numberwide from windowsetstandards   with (NOLOCK) where wsid = @WindowSetID order by name";
                    using(SqlCommand cmd = new SqlCommand(sSql, pplusConn))
                    {
                        SqlParameter wsidParam = new SqlParameter("@WindowSetID", System.Data.SqlDbType.Int);
                        wsidParam.Value = WSID;
                        cmd.Parameters.Add(wsidParam);
                        cmd.CommandType = System.Data.CommandType.Text;
                        using(SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            DataSet ds = new DataSet();
                            da.Fill(ds, "windowsetstandards");
                            if(ds.Tables[0].Rows.Count > 0)
                            {
                                foreach(DataRow x in ds.Tables[0].Rows)
                                {
                                    oStd = new ParadigmPlus.Standard();
                                    // Unboxing to double needs a SQL float column. A NULL or a
                                    // real column throws, and that exception sends the whole
                                    // method to GetAllWindowSetStandardsOld.
                                    temp = (double)x["height"];
                                    oStd.Height = (float)temp;
                                    temp = (double)x["Width"];
                                    oStd.Width = (float)temp;
                                    oStd.ID = (System.Guid)x["StandardID"];
                                    oStd.Name = (string)x["Name"];
                                    oStd.standardType = StandardTypes.WindowSetStandard;
                                    // If NumberWide cannot be unboxed, for example when it is
                                    // NULL, the catch sets Visible to true whatever
                                    // VisibleInConfigurator holds. Otherwise a value of 1 gives
                                    // true, any other int gives false, and NULL leaves Visible at
                                    // its default.
                                    try
                                    {
                                        oStd.NumberWide = (int)x["NumberWide"];
                                        if(x["VisibleInConfigurator"] != DBNull.Value)
                                        {
                                            if((int)x["VisibleInConfigurator"] == 1)
                                            {
                                                oStd.Visible = true;
                                            }
                                            else
                                            {
                                                oStd.Visible = false;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        oStd.Visible = true;
                                    }
                                    // Convert.ToInt32 accepts any numeric HashValue type, but a
                                    // NULL value throws and triggers the fallback.
                                    oStd.HashCode = Convert.ToInt32(x["HashValue"]);
                                    oStdList.Add(oStd);
                                }
                            }
                        }
                    }
                    // The second source has its own catch. Any failure there keeps the fixed
                    // standards already collected and returns them.
                    try
                    {
                        sSql = "select standardid, width, height, name, hashcode, numberwide from windowsetstandards2  with (NOLOCK)  where wsid = @WindowSetID";
                        // Each excluded group ID is quoted and joined with commas. Two IDs a and b
                        // append " and GroupID not in('a','b')". An empty list adds no filter. A
                        // NULL GroupID never satisfies NOT IN, so once any group is excluded,
                        // ungrouped variable standards are dropped as well.
                        if(list.Count > 0)
                        {
                            sSql += " and GroupID not in(";
                            for(int i = 0 ; i < list.Count ; i++)
                            {
                                System.Guid id = (System.Guid)list[i];
                                //We need to add a check for either last index 
                                //in array.  If so, don't add a comma at end.  If not
                                //the last one add the comma
                                if(i == list.Count - 1) sSql += "'" + id.ToString() + "'";
                                else sSql += "'" + id.ToString() + "',";
                            }
                            sSql += ")";
                        }
                        sSql += " order by name";
                        // @WindowSetID is still a parameter. Only the excluded group IDs are
                        // written into the text.
                        using(SqlCommand cmd = new SqlCommand(sSql, pplusConn))
                        {
                            SqlParameter wsidParam = new SqlParameter("@WindowSetID", System.Data.SqlDbType.Int);
                            wsidParam.Value = WSID;
                            cmd.Parameters.Add(wsidParam);
                            cmd.CommandType = System.Data.CommandType.Text;
                            using(SqlDataAdapter da = new SqlDataAdapter(cmd))
                            {
                                DataSet ds = new DataSet();
                                da.Fill(ds, "windowsetstandards");
                                if(ds.Tables[0].Rows.Count > 0)
                                {
                                    foreach(DataRow x in ds.Tables[0].Rows)
                                    {
                                        oStd = new ParadigmPlus.Standard();
                                        temp = (double)x["height"];
                                        oStd.Height = (float)temp;
                                        temp = (double)x["Width"];
                                        oStd.Width = (float)temp;
                                        oStd.ID = (System.Guid)x["StandardID"];
                                        oStd.Name = (string)x["Name"];
                                        oStd.standardType = StandardTypes.WindowSetVariableStandard;
                                        oStd.Visible = true; //Window Set Variable standards are always configurator visible
                                        // A NumberWide that cannot be unboxed is ignored, and
                                        // NumberWide keeps its default.
                                        try
                                        {
                                            oStd.NumberWide = (int)x["NumberWide"];
                                        }
                                        catch
                                        {
                                        }
                                        // This table names the column HashCode, where the fixed
                                        // standards table uses HashValue.
                                        oStd.HashCode = Convert.ToInt32(x["HashCode"]);
                                        oStdList.Add(oStd);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        //do nothing
                    }
                    // Fixed standards sorted by name come first, followed by variable standards
                    // sorted by name. The two groups are not merged into one order.
                    return oStdList;
                }
                catch
                {
                    // Any exception from the first query or its row mapping discards the partial
                    // list and rebuilds it through GetAllWindowSetStandardsOld on a new
                    // connection.
                    return this.GetAllWindowSetStandardsOld(WSID);
                }
            }
        }
        /// <summary>
        /// A null name list returns an empty list without opening a connection. Each name is looked
        /// up separately within the window set, names with no group add nothing, and several
        /// matches for one name are all appended.
        /// </summary>
        private ZALDETIAArrayList GetGroupIDs(ZALDETIAArrayList GroupNames, int WSID)
        {
            ZALDETIAArrayList list = new ZALDETIAArrayList();
            if(GroupNames != null)
            {
                using(SqlConnection conn = GetSQLConnection())
                {
                    SqlCommand cmd;
                    SqlDataReader dr;
                    // The foreach casts every element to string, so a non-string element throws.
                    foreach(string x in GroupNames)
                    {
                        if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
                        {
                            cmd = new SqlCommand("GetGroupIDs", conn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            SqlParameter pGN = new SqlParameter("@GroupName", SqlDbType.VarChar, 50);
                            pGN.Value = x;
                            SqlParameter pWSID = new SqlParameter("@WSID", SqlDbType.Int);
                            pWSID.Value = WSID;
                            cmd.Parameters.Add(pGN);
                            cmd.Parameters.Add(pWSID);
                        }
                        else
                        {
                            cmd = new SqlCommand("select groupid from WindowSetStandardGroup with (NOLOCK)  where GroupName = @GroupName and WindowSetID = @WSID", conn);
                            cmd.CommandType = CommandType.Text;
                            // A null name is sent as an empty string, which matches only groups
                            // named with an empty string.
                            cmd.Parameters.Add("@GroupName", SqlDbType.VarChar).Value = x ?? string.Empty;
                            cmd.Parameters.Add("@WSID", SqlDbType.Int).Value = WSID;
                        }
                        // Disposing each reader before the next name's command runs keeps only one
                        // reader open on the shared connection.
                        using(dr = cmd.ExecuteReader())
                        {
                            while(dr.Read())
                            {
                                list.Add(((System.Guid)dr[0]));
                            }
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// The fallback query takes no lock and has no schema branch. Every standard it returns is
        /// Visible, and NumberWide is left unset. The window set ID is formatted into the SQL text.
        /// </summary>
        public ZALDETIAArrayList3 GetAllWindowSetStandardsOld(int WSID)
        {
            DataSet ds;

            StandardList oStdList = new StandardList();
            Standard oStd;
            double temp;
            // The connection is disposed in the finally block, which does the same work as a using
            // block.
            SqlConnection conn = GetSQLConnection();
            try
            {
                SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("select standardid, width, height, name, hashvalue from windowsetstandards with (NOLOCK)  where wsid = " + WSID.ToString()
                    + " order by name", conn) { CommandType = CommandType.Text });
                ds = new DataSet();
                da.Fill(ds, "windowsetstandards");
                // No rows gives an empty list. Cast failures here are not caught and reach the
                // caller.
                if(ds.Tables[0].Rows.Count > 0)
                {
                    foreach(DataRow x in ds.Tables[0].Rows)
                    {
                        oStd = new Standard();
                        temp = (double)x["height"];
                        oStd.Height = (float)temp;
                        temp = (double)x["Width"];
                        oStd.Width = (float)temp;
                        oStd.ID = (System.Guid)x["StandardID"];
                        oStd.Name = (string)x["Name"];
                        oStd.standardType = StandardTypes.WindowSetStandard;
                        oStd.Visible = true;
                        oStd.HashCode = Convert.ToInt32(x["HashValue"]);
                        oStdList.Add(oStd);
                    }
                }
            }
            finally
            {
                if(conn != null)
                {
                    conn.Dispose();
                }
            }
            return oStdList;
        }
        /// <summary>
        /// Gets all window standards for the given window ID.
        /// </summary>
        /// <param name="WID"></param>
        /// <returns></returns>
        public ZALDETIAArrayList3 GetAllWindowStandards(int WID)
        {
            // Opens a connection for the single query and disposes it once the results are
            // returned.
            using(SqlConnection conn = GetSQLConnection())
            {
                return GetAllWindowStandards(WID, conn);
            }
        }
        private ZALDETIAArrayList3 GetAllWindowStandards(int WID, SqlConnection pplusConn)
        {
            string sSql;
            List<SqlParameter> dbParameters;
            SqlParameter wID;
            CommandType type;
            // From v08Z_v3024 the stored procedure is named. Older schemas select every
            // WindowStandards column for the window, ordered by name.
            if(m_eCurrentSchemaVersion >= DBSchemaVersions.v08Z_v3024)
            {
                sSql = "GetAllWindowStandardsWID";
                type = CommandType.StoredProcedure;
            }
            else
            {
                sSql = "SELECT * FROM WindowStandards WITH (NOLOCK) WHERE WindowStandards.WID = @WindowID ORDER BY WindowStandards.Name";
                type = CommandType.Text;
            }
            // The single @WindowID parameter is built after the branch, so the procedure and the
            // text query both receive it under the same name.
            dbParameters = new List<SqlParameter>();
            wID = new SqlParameter("@WindowID", SqlDbType.Int);
            wID.Value = WID;
            dbParameters.Add(wID);
            // The query text, parameter list, command type and connection are handed to the
            // overload that takes them.
            return GetAllWindowStandards(sSql, dbParameters, type, pplusConn);
        }
        /// <summary>
        /// Gets all window standards for the given window, series, product type, shape, base product type and product configuration.
        /// </summary>
        /// <param name="SeriesID"></param>
        /// <param name="ProductTypeID"></param>
        /// <param name="ProductConfigID"></param>
        /// <returns></returns>
        public ZALDETIAArrayList3 GetAllWindowStandards(int WID, int SeriesID, int ProductTypeID, int ShapeID, int BaseProductTypeID, int ProductConfigID)
        {
            // Opens one connection, passes all six IDs and the connection to the private overload,
            // and disposes the connection after it returns.
            using(SqlConnection conn = GetSQLConnection())
            {
                return GetAllWindowStandards(WID, SeriesID, ProductTypeID, ShapeID, BaseProductTypeID, ProductConfigID, conn);
            }
        }
        #endregion
    }
}
