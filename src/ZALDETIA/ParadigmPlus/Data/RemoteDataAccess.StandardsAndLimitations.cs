/*
 * Reads and writes window set standards, window standards, custom inclusions, limitation values
 * and call size answers in a SQL Server database, turning result rows into application objects.
 * Most public methods take the shared m_sLocker lock and open a connection through
 * GetSQLConnection. Where m_eCurrentSchemaVersion is at least PP2_8, they call a stored procedure;
 * for older schemas they run an inline text query. The limitation and call size lookups first
 * check per-kind caches keyed by strings built from their arguments, query only on a miss, and
 * store the result, even an empty one. Lookups return an empty string, Guid.Empty, 0, 1 or null
 * when no row matches.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using System.Data.Common;

using ZALDETIA.User;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.Data
{
   public partial class RemoteDataAccess : IAppDataAccess
   {
      #region custom inclusions
      /// <summary>
      ///  gets the windowsets that this window includes via custom inclusions
      /// </summary>
      /// <param name="WindowSetID">windowset id</param>
      /// <param name="eLocation">custom inclusion location</param>
      /// <returns></returns>
      public ArrayList GetCustomInclusions(int WindowSetID, CustomLocation eLocation)
      {
         // The lock serializes this call with the other locked methods of this instance that share
         // m_sLocker.
         lock (m_sLocker)
         {
            // Stays empty and is still returned when no inclusion rows match.
            ArrayList alInclusions = new ArrayList();

            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlCommand oCmd;
               // Both branches apply the same filter: the stored procedure gets the window set id,
               // the requested location and the Both location as parameters, while older schemas
               // build the equivalent text query.
               if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_8)
               {
                  oCmd = new SqlCommand("GetCustomInclusions", oCN);
                  oCmd.CommandType = CommandType.StoredProcedure;

                  System.Data.SqlClient.SqlParameter parID = new SqlParameter("@WindowSetID", SqlDbType.Int);
                  parID.Value = WindowSetID;
                  oCmd.Parameters.Add(parID);

                  SqlParameter parLocation = new SqlParameter("@Location", SqlDbType.Int);
                  parLocation.Value = Convert.ToInt32(eLocation);
                  oCmd.Parameters.Add(parLocation);

                  // Passing Both as well means inclusions stored for both locations match any
                  // requested location; asking for one location returns rows at that location plus
                  // rows marked Both.
                  SqlParameter parBoth = new SqlParameter("@BothLocation", SqlDbType.Int);
                  parBoth.Value = Convert.ToInt32(CustomLocation.Both);
                  oCmd.Parameters.Add(parBoth);
               }
               else
               {
                  // Joins on the included set's id, so column 0 is the included window set's id
                  // and column 1 its name; the reader below reads them by these ordinals. NOLOCK
                  // reads without taking shared locks.
                  oCmd = new SqlCommand("select WindowSets.WindowSetID, NAME from WindowSets with (NOLOCK)  " +
                     "inner join CustomInclusions with (NOLOCK)  on CustomInclusions.WindowSetIncluded = WindowSets.WindowSetID " +
                     "where CustomInclusions.WindowSetID = " + WindowSetID.ToString() +
                     " and (location = " + Convert.ToInt32(eLocation).ToString() +
                     " or location = " + Convert.ToInt32(CustomLocation.Both).ToString() + ")", oCN);

                  oCmd.CommandType = CommandType.Text;
               }

               // CloseConnection closes the connection when the reader is disposed; the outer
               // using disposes the connection as well.
               using (SqlDataReader oDR = oCmd.ExecuteReader(CommandBehavior.CloseConnection))
               {
                  while (oDR.Read())
                  {
                     WindowSetInfo oInfo = new WindowSetInfo();
                     oInfo.WindowSetID = oDR.GetInt32(0);
                     // A non-null entry in m_oWSAltDescriptions for this id takes precedence over
                     // the name stored in the database.
                     if (m_oWSAltDescriptions[oInfo.WindowSetID] != null)
                        oInfo.WindowSetName = (string)m_oWSAltDescriptions[oInfo.WindowSetID];
                     else
                        oInfo.WindowSetName = DataAccessStatic.Translate(oDR.GetString(1), TranslationTables.WindowSets, oInfo.WindowSetID.ToString(), "Name", m_bEnableTranslator, m_oTranslator);

                     alInclusions.Add(oInfo);
                  }
               }
            }
            return alInclusions;
         }
      }
      #endregion
      
      #region custom windows

      /// <summary>
      /// Inserts or updates the windowsetstandards2 row for StandardID and returns that row's key.
      /// It loads the matching row through a data adapter and overwrites its fields, or builds a
      /// new row when none matches. The adapter then writes the change back. When no row matches,
      /// the StandardID argument is not stored; a new Guid becomes the key, so callers must use the
      /// return value. For example, Guid.Empty always produces a new row.
      /// </summary>
      public Guid
         AddWindowSetStandard2(Guid StandardID, string Name, float Height, float Width, int HashValue, int WSID, int NumberWide, Guid GroupID)
      {
         lock (m_sLocker)
         {
            string sSQL = "Select * from windowsetstandards2 with (NOLOCK)  where standardid = '" + StandardID + "'";
            using (SqlConnection oCN = GetSQLConnection())
            {
               // The adapter and DataSet here hold only rows for this id, so Update affects at
               // most those rows.
               SqlDataAdapter oDA = new SqlDataAdapter(new SqlCommand(sSQL, oCN) { CommandType = CommandType.Text });
               DataSet oDS = new DataSet();
               // The command builder is attached to the adapter so that Update can generate the
               // INSERT and UPDATE statements from the SELECT.
               new SqlCommandBuilder(oDA);
               // AddWithKey loads the primary key into the table schema; the command builder needs
               // a key to build the UPDATE's WHERE clause.
               oDA.MissingSchemaAction = MissingSchemaAction.AddWithKey;
               oDA.Fill(oDS, "WindowsetStandards2");
               DataRow oDR;
               bool found = false;
               // Only the first matching row is edited if several share the id.
               if (oDS.Tables[0].Rows.Count > 0)
               {
                  oDR = oDS.Tables[0].Rows[0];
                  found = true;
               }
               else
                  oDR = oDS.Tables[0].NewRow();

               oDR["Name"] = Name;
               oDR["Width"] = Width;
               oDR["Height"] = Height;
               oDR["WSID"] = WSID;
               oDR["HashCode"] = HashValue;
               oDR["NumberWide"] = NumberWide;

               oDR["GroupID"] = GroupID;

               // New rows get a fresh Guid as their key; StandardID is only used to find existing
               // rows.
               if (!found)
               {
                  oDR["StandardID"] = Guid.NewGuid();
                  oDS.Tables[0].Rows.Add(oDR);
               }

               // Sends the new or changed row to the database in a single adapter update.
               oDA.Update(oDS, "WindowSetStandards2");
               // Returns the existing key when the row was found, or the newly generated one
               // otherwise.
               return ((Guid)oDR["StandardID"]);
            }
         }
      }
      #endregion

      #region NEW: 5.0.0 - Group Edit Functions
      /// <summary>
      /// Edits the name, height, width and base window of a window set standard
      /// </summary>
      /// <param name="StandardID">ID of the standard to edit</param>
      /// <param name="Name">Name to edit</param>
      /// <param name="Height">New size to edit</param>
      /// <param name="Width">New width to edit</param>
      /// <param name="HashValue">Group hash value</param>
      /// <param name="WSID">New window set id to edit</param>
      /// <param name="NumberWide">Number wide</param>
      /// <param name="GroupID">The group ID its part of</param>
      public Guid EditWindowSetStandard2(Guid StandardID, string Name, float Height, float Width, int HashValue, int WSID, int NumberWide, Guid GroupID)
      {
         lock (m_sLocker)
         {
            // Delegates to AddWindowSetStandard2, which updates the row when StandardID exists and
            // otherwise inserts a new row under a different id. Taking m_sLocker again inside that
            // call works because Monitor locks are reentrant on the same thread.
            return AddWindowSetStandard2(StandardID, Name, Height, Width, HashValue, WSID, NumberWide, GroupID);
         }
      }
      #endregion

      #region get stuff that probably shouldn't exist
      /// <summary>
      /// Returns the xml column of the windowsetstandards row for StandardID as a string, or an
      /// empty string when there is no row or the value is NULL.
      /// </summary>
      public string GetWindowSetStandard(Guid StandardID)
      {
         lock (m_sLocker)
         {
            string sReturn = "";
            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlCommand oCmd;
               if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_8)
               {
                  oCmd = new SqlCommand("GetWindowSetStandard", oCN);
                  oCmd.CommandType = CommandType.StoredProcedure;

                  SqlParameter parStandardID = new SqlParameter("@StandardID", SqlDbType.UniqueIdentifier);
                  parStandardID.Direction = ParameterDirection.Input;
                  parStandardID.Value = StandardID;

                  oCmd.Parameters.Add(parStandardID);
               }
               else
               {
                  oCmd = new SqlCommand("select xml from windowsetstandards  with (NOLOCK) where standardid = '" + StandardID.ToString() + "'", oCN);
                  oCmd.CommandType = CommandType.Text;
               }

               // ExecuteScalar yields the first column of the first row, or null when no row
               // matches; both null and DBNull leave the empty default.
               object oResult = oCmd.ExecuteScalar();
               if (oResult != null && oResult != DBNull.Value)
                  sReturn = Convert.ToString(oResult);
            }
            return sReturn;
         }
      }

      [Obsolete]
      public string GetWindowSetStandard2(Guid StandardID)
      {
         throw new System.NotSupportedException();
      }

      /// <summary>
      /// Builds a Standard from the windowsetstandards2 row for StandardID, marked as a Group type
      /// and visible. Returns null when no row matches. If several rows match, each iteration
      /// replaces oStand, so the last row read wins.
      /// </summary>
      public object GetWindowSetStandard2Class(Guid StandardID)
      {
         lock (m_sLocker)
         {
            Standard oStand = null;
            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlCommand oCmd;
               if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_8)
               {
                  oCmd = new SqlCommand("GetWindowSetStandard2Class", oCN);
                  oCmd.CommandType = CommandType.StoredProcedure;

                  SqlParameter parStandardID = new SqlParameter("@StandardID", SqlDbType.UniqueIdentifier);
                  parStandardID.Value = StandardID;
                  oCmd.Parameters.Add(parStandardID);
               }
               else
               {
                  oCmd = new SqlCommand("select standardid, width, height, name, hashcode, numberwide from windowsetstandards2 " +
                     "with (NOLOCK)  where standardid = '" + StandardID.ToString() + "'", oCN);
                  oCmd.CommandType = CommandType.Text;
               }

               using (SqlDataReader oDR = oCmd.ExecuteReader(CommandBehavior.CloseConnection))
               {
                  while (oDR.Read())
                  {
                     oStand = new Standard();

                     if (oDR["standardid"] != System.DBNull.Value) oStand.ID = (Guid)oDR["standardid"];

                     // Going through double accepts whatever numeric type the column holds before
                     // narrowing to float; a stored 36.5 becomes 36.5f.
                     double Value = Convert.ToDouble(oDR["width"]);
                     oStand.Width = Convert.ToSingle(Value);

                     Value = Convert.ToDouble(oDR["height"]);
                     oStand.Height = Convert.ToSingle(Value);
                     oStand.Name = Convert.ToString(oDR["name"]);
                     oStand.HashCode = Convert.ToInt32(oDR["hashcode"]);
                     // Rows from this table are always typed as Group standards.
                     oStand.standardType = StandardTypes.Group;
                     oStand.NumberWide = Convert.ToInt32(oDR["numberwide"]);
                     oStand.Visible = true;
                  }
               }
            }
            return oStand;
         }
      }

      /// <summary>
      /// Same mapping as GetWindowSetStandard2Class, but it reads from windowsetstandards, takes
      /// the hash from the hashvalue column, and leaves standardType at the value Standard starts
      /// with. Returns null when no row matches; the last row wins if several match.
      /// </summary>
      public object GetWindowSetStandardClass(Guid StandardID)
      {
         lock (m_sLocker)
         {
            // Declared outside the using so that the using statement below assigns the reader to
            // it.
            SqlDataReader oDR = null;
            Standard oStand = null;
            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlCommand oCmd;
               if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_8)
               {
                  oCmd = new SqlCommand("GetWindowSetStandardClass", oCN);
                  oCmd.CommandType = CommandType.StoredProcedure;

                  SqlParameter parStandardID = new SqlParameter("@StandardID", SqlDbType.UniqueIdentifier);
                  parStandardID.Value = StandardID;
                  oCmd.Parameters.Add(parStandardID);
               }
               else
               {
                  oCmd = new SqlCommand("select standardid, width, height, name, hashvalue, numberwide " +
                     "from windowsetstandards with (NOLOCK)  where standardid = '" + StandardID.ToString() + "'", oCN);
                  oCmd.CommandType = CommandType.Text;
               }

               using (oDR = oCmd.ExecuteReader(CommandBehavior.CloseConnection))
               {
                  while (oDR.Read())
                  {
                     oStand = new Standard();
                     if (oDR["standardid"] != System.DBNull.Value) oStand.ID = (Guid)oDR["standardid"];

                     double Value = Convert.ToDouble(oDR["width"]);
                     oStand.Width = Convert.ToSingle(Value);

                     Value = Convert.ToDouble(oDR["height"]);
                     oStand.Height = Convert.ToSingle(Value);
                     oStand.Name = Convert.ToString(oDR["name"]);
                     oStand.HashCode = Convert.ToInt32(oDR["hashvalue"]);
                     oStand.NumberWide = Convert.ToInt32(oDR["numberwide"]);
                     oStand.Visible = true;
                  }
               }
            }
            return oStand;
         }
      }

      /// <summary>
      /// Returns the GroupID of the windowstandards row for StandardID, or Guid.Empty when there is
      /// no row or the value is NULL.
      /// </summary>
      public Guid GetWindowStandardGroupID(Guid StandardID)
      {
         lock (m_sLocker)
         {
            Guid oReturn = Guid.Empty;
            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlCommand oCmd;
               if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_8)
               {
                  oCmd = new SqlCommand("GetWindowStandardGroupID", oCN);
                  oCmd.CommandType = CommandType.StoredProcedure;

                  SqlParameter parStandardID = new SqlParameter("@StandardID", SqlDbType.UniqueIdentifier);
                  parStandardID.Value = StandardID;
                  oCmd.Parameters.Add(parStandardID);
               }
               else
               {
                  oCmd = new SqlCommand("select GroupID from windowstandards with (NOLOCK)  where standardid = '" + StandardID.ToString() + "'", oCN);
                  oCmd.CommandType = CommandType.Text;
               }

               object oResult = oCmd.ExecuteScalar();
               if (oResult != null && oResult != System.DBNull.Value)
                  oReturn = (Guid)oResult;
            }
            return oReturn;
         }
      }

      /// <summary>
      /// Returns the xml column of the windowstandards row for StandardID, or an empty string when
      /// there is no row or the value is NULL.
      /// </summary>
      public string GetWindowStandard(Guid StandardID)
      {
         lock (m_sLocker)
         {
            string sReturn = "";
            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlCommand oCmd;
               if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_8)
               {
                  oCmd = new SqlCommand("GetWindowStandard", oCN);
                  oCmd.CommandType = CommandType.StoredProcedure;

                  SqlParameter parStandardID = new SqlParameter("@StandardID", SqlDbType.UniqueIdentifier);
                  parStandardID.Value = StandardID;
                  oCmd.Parameters.Add(parStandardID);
               }
               else
               {
                  oCmd = new SqlCommand("select xml from windowstandards  with (NOLOCK) where standardid = '" + StandardID.ToString() + "'", oCN);
                  oCmd.CommandType = CommandType.Text;
               }

               object oResult = oCmd.ExecuteScalar();
               if (oResult != null && oResult != DBNull.Value)
                  sReturn = Convert.ToString(oResult);
            }
            return sReturn;
         }
      }
      #endregion

      /// <summary>
      /// Reads WSID from WindowSetStandards with a text query whatever the schema version, and
      /// returns 0 when no row matches.
      /// </summary>
      public int GetWindowsetStandardWSID(Guid StandardID)
      {
         lock (m_sLocker)
         {
            string sSQL = "select WSID from WindowSetStandards with (NOLOCK)  where StandardID = '" + StandardID + "'";
            int iReturn = 0;

            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlDataAdapter oDA = new SqlDataAdapter(new SqlCommand(sSQL, oCN) { CommandType = CommandType.Text });
               DataSet oDS = new DataSet();
               oDA.Fill(oDS, "WindowSetStandards");
               // Only the first row's first column is used.
               if (oDS.Tables[0].Rows.Count > 0)
                  iReturn = Convert.ToInt32(oDS.Tables[0].Rows[0][0]);
            }

            return iReturn;
         }
      }

      /// <summary>
      /// Returns the WSID of the WindowStandards row for StandardID, or 0 when no row matches.
      /// </summary>
      public int GetStandardWSID(Guid StandardID)
      {
         lock (m_sLocker)
         {
            int iReturn = 0;

            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlCommand oCmd;
               if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_8)
               {
                  oCmd = new SqlCommand("GetStandardWSID", oCN);
                  oCmd.CommandType = CommandType.StoredProcedure;

                  SqlParameter parStandardID = new SqlParameter("@StandardID", SqlDbType.UniqueIdentifier);
                  parStandardID.Value = StandardID;
                  oCmd.Parameters.Add(parStandardID);
               }
               else
               {
                  oCmd = new SqlCommand("select WSID from WindowStandards where StandardID = '" + StandardID + "'", oCN);
                  oCmd.CommandType = CommandType.Text;
               }

               object oResult = oCmd.ExecuteScalar();
               // A null result means no row matched, so the 0 default is returned.
               if (oResult != null)
                  iReturn = Convert.ToInt32(oResult);
            }

            return iReturn;
         }
      }

      /// <summary>
      /// Deletes every WindowSetStandards row with this StandardID; when none match, nothing is
      /// deleted and no error is raised.
      /// </summary>
      public void
        DeleteWindowSetStandard(Guid StandardID)
      {
         lock (m_sLocker)
         {
            string sSQL = "delete from WindowSetStandards where StandardID = '" + StandardID + "'";
            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlCommand oCMD = new SqlCommand(sSQL, oCN);
               oCMD.ExecuteNonQuery();
            }
         }
      }

      /// <summary>
      /// Deletes every WindowStandards row with this StandardID; a missing id deletes nothing.
      /// </summary>
      public void
        DeleteWindowStandard(Guid StandardID)
      {
         lock (m_sLocker)
         {
            string sSQL = "delete from WindowStandards where StandardID = '" + StandardID + "'";
            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlCommand oCMD = new SqlCommand(sSQL, oCN);
               oCMD.ExecuteNonQuery();
            }
         }
      }

      /// <summary>
      /// Runs the lead time stored procedure and returns the LeadTime of its first row, or 0 when
      /// it returns no rows.
      /// </summary>
      public int GetBaseLeadTime()
      {
         lock (m_sLocker)
         {
            string sSQL;
            // Schemas from PP2_0_1 on name the procedure GetBaseLeadTime; older ones use
            // sp_GetBaseLeadTime.
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_0_1)
               sSQL = "GetBaseLeadTime";
            else
               sSQL = "sp_GetBaseLeadTime";

            DataSet oDS = new DataSet();
            int iTime = 0;

            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlDataAdapter oDA = new SqlDataAdapter(new SqlCommand(sSQL, oCN) { CommandType = CommandType.StoredProcedure });

               oDA.Fill(oDS, "leadtime");
               if (oDS.Tables[0].Rows.Count > 0)
               {
                  DataRow oDR = oDS.Tables[0].Rows[0];
                  // The direct cast requires LeadTime to be an int column.
                  iTime = (int)oDR["LeadTime"];
               }
            }
            return iTime;
         }
      }

      /// <summary>
      /// Returns the currentversion value from the version table or its stored procedure, or 1 when
      /// no row is returned.
      /// </summary>
      public int GetLatestPKVersionNumber()
      {
         lock (m_sLocker)
         {
            int iVersion = 1;

            using (SqlConnection oCN = GetSQLConnection())
            {
               SqlCommand oCmd;
               if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_8)
               {
                  oCmd = new SqlCommand("GetLatestPKVersionNumber", oCN);
                  oCmd.CommandType = CommandType.StoredProcedure;
               }
               else
               {
                  oCmd = new SqlCommand("select currentversion from version with (NOLOCK) ", oCN);
                  oCmd.CommandType = CommandType.Text;
               }

               object oResult = oCmd.ExecuteScalar();
               if (oResult != null)
                  iVersion = Convert.ToInt32(oResult);
            }

            return (iVersion);
         }
      }

      #region limitations

      #region limitations

      /// <summary>
      /// Works out the user type and forwards to the six-argument overload, which does the locking
      /// and caching.
      /// </summary>
      public LimitationValueList GetLimitationValues(int SeriesID, ProductTypes PType, WindowTypes Shape, ProductTypes BasePType, ProductConfigurations PConf)
      {
         // Internal is true only when oUser is set, the database is not IsPKVendorDatabase, and
         // oUser.Manufacturer is true; all other cases count as non-internal.
         bool IntUser = (oUser != null && !IsPKVendorDatabase) ? oUser.Manufacturer : false;
         return GetLimitationValues(SeriesID, PType, Shape, BasePType, PConf, IntUser);
      }

      /// <summary>
      /// Returns the limitation values that apply to one combination of series, product type,
      /// shape, base product type, configuration and user type, cached per combination.
      /// </summary>
      public LimitationValueList GetLimitationValues(int SeriesID, ProductTypes PType, WindowTypes Shape, ProductTypes BasePType, ProductConfigurations PConf, bool InternalUser)
      {
         // Schemas older than PP2_0_0 get a new empty list with no query and no caching.
         if (m_eCurrentSchemaVersion < DBSchemaVersions.PP2_0_0) return new LimitationValueList();

         lock (m_sLocker)
         {
            // Every argument goes into the key so each combination is cached apart; for example
            // SeriesID 12, PType 3, Shape 1, BasePType 0, PConf 2 for an internal user gives
            // "12|3|1|0|2|True".
            string cacheid = SeriesID + "|" + (int)PType + "|" + (int)Shape + "|" + Convert.ToInt32(BasePType) + "|" + Convert.ToInt32(PConf) + "|" + InternalUser.ToString();

            LimitationValueList oReturn = m_LimValCache.GetData(cacheid);
            // A null from the cache means a miss, so the database is queried.
            if (oReturn == null)
            {
               oReturn = new LimitationValueList();
               string sSQL;

               string sSeriesID = SeriesID.ToString();
               string sProductTypeID = ((int)PType).ToString();
               string sShapeID = ((int)Shape).ToString();
               string sPConfID = ((int)PConf).ToString();
               string sBasePType = ((int)BasePType).ToString();
               // Zero acts as a wildcard. Each filter matches rows holding the requested id or 0,
               // so SeriesID 12 also picks up rows stored with SeriesID 0. The base product type
               // filter reuses sNoPType as its zero.
               string sNoSeriesID = 0.ToString();
               string sNoPType = 0.ToString();
               string sNoShape = 0.ToString();
               string sNoPConf = 0.ToString();

               using (SqlConnection oCN = GetSQLConnection())
               {
                  SqlCommand oCmd;
                  if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_8)
                  {
                     oCmd = new SqlCommand("GetLimitationValues", oCN);
                     oCmd.CommandType = CommandType.StoredProcedure;

                     // AddWithValue with string values sends every id as a string parameter.
                     // @NoType and @NoPType both carry the same zero.
                     oCmd.Parameters.AddWithValue("@SeriesID", sSeriesID);
                     oCmd.Parameters.AddWithValue("@ProductTypeID", sProductTypeID);
                     oCmd.Parameters.AddWithValue("@ShapeID", sShapeID);
                     oCmd.Parameters.AddWithValue("@PConfID", sPConfID);
                     oCmd.Parameters.AddWithValue("@BaseProductTypeID", sBasePType);
                     oCmd.Parameters.AddWithValue("@NoSeriesID", sNoSeriesID);
                     oCmd.Parameters.AddWithValue("@NoType", sNoPType);
                     oCmd.Parameters.AddWithValue("@NoShape", sNoShape);
                     oCmd.Parameters.AddWithValue("@NoPConfID", sNoPConf);
                     oCmd.Parameters.AddWithValue("@NoPType", sNoPType);
                     // "1" selects limitations for internal users and "0" those for everyone else,
                     // as in the text query's lim.UserType filter.
                     oCmd.Parameters.AddWithValue("@UserType", (InternalUser ? "1" : "0"));
                  }
                  else
                  {

                     sSQL = "SELECT lv.*, lim.BackendName, lim.LimitationType FROM LimitationValues as lv with (NOLOCK) " +
                        "INNER JOIN Limitations as lim with (NOLOCK) on lv.LimitationID = lim.ID WHERE ";

                     sSQL += " (SeriesID = " + sSeriesID + " OR SeriesID = " + sNoSeriesID + ")";
                     sSQL += " AND (ProductTypeID = " + sProductTypeID + " OR ProductTypeID = " + sNoPType + ")";
                     sSQL += " AND (ShapeID = " + sShapeID + " OR ShapeID = " + sNoShape + ")";
                     sSQL += " AND (ProductConfigurationID = " + sPConfID + " OR ProductConfigurationID = " + sNoPConf + ")";
                     sSQL += " AND (BaseProductTypeID = " + sBasePType + " OR BaseProductTypeID = " + sNoPType + ")";
                     sSQL += " AND lim.UserType = " + (InternalUser ? "1" : "0");

                     oCmd = new SqlCommand(sSQL, oCN);
                     oCmd.CommandType = CommandType.Text;
                  }

                  // No CloseConnection here; the using on oCN closes the connection after the
                  // cache step.
                  using (SqlDataReader oDR = oCmd.ExecuteReader())
                  {
                     while (oDR.Read())
                     {
                        // ID, LimitationID and BackendName are cast directly, so they must be
                        // non-null int, int and string columns; the remaining fields go through
                        // Convert.
                        LimitationValue oLimValue = new LimitationValue
                           ((int)oDR["ID"], (int)oDR["LimitationID"], (string)oDR["BackendName"]);

                        oLimValue.SeriesID = Convert.ToInt32(oDR["SeriesID"]);
                        oLimValue.Shape = (WindowTypes)Convert.ToInt32(oDR["ShapeID"]);
                        oLimValue.ProductType = (ProductTypes)Convert.ToInt32(oDR["ProductTypeID"]);
                        oLimValue.BaseProductType = (ProductTypes)Convert.ToInt32(oDR["BaseProductTypeID"]);
                        oLimValue.ProductConfiguration = (ProductConfigurations)Convert.ToInt32(oDR["ProductConfigurationID"]);
                        oLimValue.Value = Convert.ToString(oDR["LimitationValue"]);
                        oLimValue.LimitationType = (LimitationTypes)Convert.ToInt32(oDR["LimitationType"]);
                        oReturn.Add(oLimValue);
                     }

                     oDR.Close();
                  }

                  // Empty results are cached too, so later calls with the same key return the
                  // stored list without querying.
                  m_LimValCache.AddData(oReturn, cacheid);
               }
            }
            return oReturn;
         }
      }
      #endregion
      #endregion 

      /// <summary>
      /// Get a list of all the call size answers for a single window.
      /// </summary>
      /// <remarks>
      /// <note type="revisions">
      /// 20240725 - Added optional true value for MeetsEgress data read at PDS
      /// </note>
      /// </remarks>
      /// <param name="ShortDescription"></param>
      /// <returns></returns>
      public CallWidthToCallHeightList GetWindowCallSizeAnswers(string ShortDescription)
      {
         // Schemas older than PP2_0_0 get a new empty list that is not cached.
         if (m_eCurrentSchemaVersion < DBSchemaVersions.PP2_0_0) return new CallWidthToCallHeightList();
         lock (m_sLocker)
         {
            CallWidthToCallHeightList CWTCHList = m_CallSizeCache.GetData(ShortDescription);
            if (CWTCHList == null)
            {
               CWTCHList = new CallWidthToCallHeightList();

               using (SqlConnection oCN = GetSQLConnection())
               {
                  // From PP5_8_4 on, the reader also expects a MeetsEgress column. This holds on
                  // the stored procedure path too, so the procedure must return that column for
                  // those schemas.
                  bool supportsMeetsEgress = (m_eCurrentSchemaVersion >= DBSchemaVersions.PP5_8_4);

                  using (SqlCommand oCmd = new SqlCommand())
                  {
                     oCmd.Connection = oCN;
                     if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_8)
                     {
                        oCmd.CommandText = "GetWindowCallSizeAnswers";
                        oCmd.CommandType = CommandType.StoredProcedure;

                        oCmd.Parameters.AddWithValue("@ShortDescription", ShortDescription);
                     }
                     else
                     {

                        // The column list grows only when MeetsEgress is supported, matching the
                        // check made when reading rows.
                        string sSQL = "SELECT CallHeightAnswerID, CallWidthAnswerID"
                           + (supportsMeetsEgress ? ", MeetsEgress" : string.Empty)
                           + " FROM WindowCallSizeAnswers";

                        sSQL += " WHERE ShortDescription = @ShortDescription";
                        // The text query passes ShortDescription as a parameter and substitutes an
                        // empty string for null; the stored procedure path passes the value as
                        // given.
                        oCmd.Parameters.AddWithValue("@ShortDescription", ShortDescription ?? string.Empty);

                        oCmd.CommandText = sSQL;
                        oCmd.CommandType = CommandType.Text;
                     }

                     using (SqlDataReader oDR = oCmd.ExecuteReader(CommandBehavior.CloseConnection))
                     {
                        while (oDR.Read())
                        {
                           CallWidthToCallHeight oCWTCH = new CallWidthToCallHeight();

                           // A NULL id leaves the matching property at whatever
                           // CallWidthToCallHeight starts with.
                           if (oDR["CallHeightAnswerID"] != System.DBNull.Value) oCWTCH.HeightAnswerID = (Guid)oDR["CallHeightAnswerID"];
                           if (oDR["CallWidthAnswerID"] != System.DBNull.Value) oCWTCH.WidthAnswerID = (Guid)oDR["CallWidthAnswerID"];

                           // MeetsEgress stays at its initial value when the schema predates
                           // PP5_8_4 or the column is NULL.
                           if (supportsMeetsEgress && oDR["MeetsEgress"] != System.DBNull.Value)
                           {
                              oCWTCH.MeetsEgress = (Boolean)oDR["MeetsEgress"];
                           }

                           CWTCHList.Add(oCWTCH);
                        }
                     }
                  }
               }

               // The list is cached under the plain ShortDescription, even when empty.
               m_CallSizeCache.AddData(CWTCHList, ShortDescription);
            }
            return CWTCHList;
         }

      }

      /// <summary>
      /// Same as GetWindowCallSizeAnswers but for window sets: it requires schema PP2_16, always
      /// uses the stored procedure, never reads MeetsEgress, and caches in
      /// m_WindowsetCallSizeCache.
      /// </summary>
      public CallWidthToCallHeightList GetWindowsetCallSizeAnswers(string ShortDescription)
      {
         // Older schemas get an empty list with no query and no caching.
         if (m_eCurrentSchemaVersion < DBSchemaVersions.PP2_16) return new CallWidthToCallHeightList();
         lock (m_sLocker)
         {
            CallWidthToCallHeightList CWTCHList = m_WindowsetCallSizeCache.GetData(ShortDescription);
            if (CWTCHList == null)
            {
               CWTCHList = new CallWidthToCallHeightList();

               using (SqlConnection oCN = GetSQLConnection())
               {
                  using (SqlCommand oCmd = new SqlCommand("GetWindowsetCallSizeAnswers", oCN)
                   {
                      CommandType = CommandType.StoredProcedure
                   })
                  {
                     oCmd.Parameters.AddWithValue("@ShortDescription", ShortDescription);

                     using (SqlDataReader oDR = oCmd.ExecuteReader(CommandBehavior.CloseConnection))
                     {
                        while (oDR.Read())
                        {
                           CallWidthToCallHeight oCWTCH = new CallWidthToCallHeight();

                           if (oDR["CallHeightAnswerID"] != System.DBNull.Value) oCWTCH.HeightAnswerID = (Guid)oDR["CallHeightAnswerID"];
                           if (oDR["CallWidthAnswerID"] != System.DBNull.Value) oCWTCH.WidthAnswerID = (Guid)oDR["CallWidthAnswerID"];

                           CWTCHList.Add(oCWTCH);
                        }
                     }
                  }
               }

               m_WindowsetCallSizeCache.AddData(CWTCHList, ShortDescription);
            }
            return CWTCHList;
         }
      }

      /// <summary>
      /// Returns the answer ids and target float values for one extra dimension of a window, cached
      /// per ShortDescription and dimension kind. Unlike the other call size lookups, it checks the
      /// schema version after the cache lookup, so even the empty result for an old schema gets
      /// cached.
      /// </summary>
      public DimensionAnswerTargetValueList GetWindowExtraDimensionCallSizeAnswers(string ShortDescription, MeasurementTypes TargetDimensionKind)
      {
         lock (m_sLocker)
         {
            // The key joins the description and the enum's ToString with a colon; for
            // ShortDescription "A" the key is "A:" followed by the kind's member name.
            string targetValueCacheKey = ShortDescription + ":" + TargetDimensionKind.ToString();
            DimensionAnswerTargetValueList EXCHTAnswers = m_ExtraCallSizeCache.GetData(targetValueCacheKey);
            if (EXCHTAnswers == null)
            {
               EXCHTAnswers = new DimensionAnswerTargetValueList();

               using (SqlConnection oCN = GetSQLConnection())
               {
                  // Below PP2_15 no query runs, and the empty list is cached and returned.
                  if (m_eCurrentSchemaVersion >= DBSchemaVersions.PP2_15)
                  {
                     SqlCommand oCmd = new SqlCommand("GetWindowExtraDimensionCallSizeAnswers", oCN);
                     oCmd.CommandType = CommandType.StoredProcedure;
                     oCmd.Parameters.AddWithValue("@ShortDescription", ShortDescription);
                     oCmd.Parameters.AddWithValue("@TargetDimensionKind", (int)TargetDimensionKind);

                     using (SqlDataReader oDR = oCmd.ExecuteReader(CommandBehavior.CloseConnection))
                     {
                        while (oDR.Read())
                        {
                           DimensionAnswerTargetValue EXCHTAnswer = new DimensionAnswerTargetValue();

                           if (oDR["AnswerID"] != System.DBNull.Value) EXCHTAnswer.AnswerID = (Guid)oDR["AnswerID"];
                           // A NULL target leaves TargetValue at its initial value; other values
                           // are narrowed to float.
                           if (oDR["TargetDimensionFloatValue"] != System.DBNull.Value) EXCHTAnswer.TargetValue = Convert.ToSingle(oDR["TargetDimensionFloatValue"]);

                           EXCHTAnswers.Add(EXCHTAnswer);
                        }
                     }
                  }
               }

               m_ExtraCallSizeCache.AddData(EXCHTAnswers, targetValueCacheKey);
            }
            return EXCHTAnswers;
         }
      }

      /// <summary>
      /// Reports whether any extra dimension answers exist. It goes through the cached getter, so
      /// it takes the lock there and fills the cache as a side effect.
      /// </summary>
      public bool HasWindowExtraDimensionCallSizeAnswers(string ShortDescription, MeasurementTypes TargetDimensionKind)
      {
         bool hasExtras = false;

         if (GetWindowExtraDimensionCallSizeAnswers(ShortDescription, TargetDimensionKind).Count > 0)
         {
            hasExtras = true;
         }

         return hasExtras;
      }
   }
}
