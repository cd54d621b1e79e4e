/*
 * Reads and writes stained-glass data in SQL Server: a glass catalogue, named dimension values and
 * display units, unit types, bevel widths, and a tree of SGDataNode records in SG_Database, where
 * each row's ID is a backslash-joined path and its Entries column holds the serialized names of
 * its children. Most public methods lock m_sLocker, open their own connection through
 * GetSQLConnection and catch exceptions, so failures surface as empty lists, zero, null or false.
 * Tree edits keep parent and child rows in step: AddSGData inserts the child row and then rewrites
 * the parent's Entries, RemoveSGData deletes a leaf row and then rewrites the parent, and
 * RenameSGData chains the two. GetDataTable and GetAltDescriptions run without the lock and share
 * adapters or connections with their caller.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Runtime;
using System.Runtime.Caching;
using System.Runtime.ConstrainedExecution;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class RemoteDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
        #region Stained Glass
        /// <summary>
        /// Returns the entire list of stained glass.
        /// </summary>
        /// <returns></returns>

        public ArrayList GetStainedGlassList()
        {
            // The list is created before the lock and the query. Any failure, from opening the
            // connection to a bad row, therefore still returns it, either empty or holding the
            // pieces parsed before the failure.
            ArrayList aglass = new ArrayList();
            // Every method here that locks m_sLocker is serialized against the others. Only one of
            // them touches the database at a time through this lock object.
            lock (m_sLocker)
            {
                try
                {
                    // Rows are ordered by GlassID, so the returned list is in ascending ID order.
                    // WITH (NOLOCK) reads without shared locks, so uncommitted rows from other
                    // transactions can appear.
                    string sqlStr = "select * from SG_Glass with (NOLOCK)  order by GlassID";
                    using (SqlConnection sqlCon = GetSQLConnection())
                    {
                        SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                        cmd.CommandType = CommandType.Text;
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        DataSet ds = new DataSet();
                        // The table is named on Fill but read back as Tables[0]. That is the same
                        // table because the DataSet is fresh.
                        da.Fill(ds, "SG_Glass");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                // glassdiff is scratch space for the two float columns.
                                // float.TryParse sets it to 0 on failure, but the property is
                                // assigned only on success, so an unparsable value leaves the
                                // SGPiece default in place.
                                float glassdiff = 0.0F;
                                SGPiece glass = new SGPiece();

#pragma warning disable S2583 // Conditionally executed code should be reachable
                                // GlassID and PartNumber sit outside the per-column try blocks. A
                                // missing column, a DBNull GlassID (its ToString is "") or a
                                // non-integer ID throws to the outer catch, which ends the whole
                                // load and returns only the pieces already added.
                                glass.FriendlyID = Int32.Parse(dr["GlassID"].ToString());
                                glass.PartNumber = dr["PartNumber"].ToString();

                                // Each optional column has its own try. A missing column or bad
                                // value then skips just that property and the rest of the row
                                // still loads.
                                try
                                {
                                    if (dr["Thickness"] != DBNull.Value)
                                        glass.Thickness = dr["Thickness"].ToString();
                                }
                                catch
                                {
                                }

                                try
                                {
                                    // The stored bytes go through Zip.UnZipDataByte. An empty
                                    // result leaves Image unset, and bytes that fail to unpack or
                                    // are not a readable image are dropped by the catch without
                                    // affecting the other columns.
                                    if (dr["GlassImage"] != DBNull.Value)
                                    {
                                        byte[] image = Zip.UnZipDataByte((byte[])dr["GlassImage"]);

                                        if (image.Length != 0)
                                        {
                                            MemoryStream byteStream = new MemoryStream(image, true);
                                            byteStream.Write(image, 0, image.Length);
                                            // The MemoryStream is not disposed. GDI+ Bitmap reads
                                            // from its source stream for as long as the image
                                            // lives, so disposing the stream early would break
                                            // later use of the image.
                                            glass.Image = new Bitmap(byteStream);
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                try
                                {
                                    if (dr["HasBevel"] != DBNull.Value)
                                    {
                                        bool bevel;
                                        // Boolean.TryParse accepts only "True" or "False" (any
                                        // case, surrounding whitespace allowed). A bit column's
                                        // value prints as one of those, but a value printing as
                                        // "1" fails the parse and CanBevel keeps its default.
                                        if (Boolean.TryParse(dr["HasBevel"].ToString(), out bevel))
                                            glass.CanBevel = bevel;
                                    }
                                }
                                catch
                                {
                                }

                                try
                                {
                                    if (dr["HasGrain"] != DBNull.Value)
                                    {
                                        bool grain;
                                        // The same rule applies to HasGrain: only text that
                                        // Boolean.TryParse accepts changes the flag.
                                        if (Boolean.TryParse(dr["HasGrain"].ToString(), out grain))
                                            glass.HasGrain = grain;
                                    }
                                }
                                catch
                                {
                                }

                                try
                                {
                                    if (dr["GrainDirection"] != DBNull.Value)
                                    {
                                        // Parsing uses the current culture. For example, "45.5"
                                        // gives 45.5 in a culture with a dot decimal separator,
                                        // and GrainDirection is assigned only when the parse
                                        // succeeds.
                                        glassdiff = glass.GrainDirection;
                                        if (float.TryParse(dr["GrainDirection"].ToString(), out glassdiff))
                                            glass.GrainDirection = glassdiff;
                                    }
                                }
                                catch
                                {
                                }

                                try
                                {
                                    if (dr["Description"] != DBNull.Value)
                                        glass.Description = dr["Description"].ToString();
                                }
                                catch
                                {
                                }

                                try
                                {
                                    if (dr["Difficulty"] != DBNull.Value)
                                    {
                                        glassdiff = glass.Difficulty;
                                        // Difficulty follows the same pattern as GrainDirection: a
                                        // value such as "3" sets 3.0, while text that is not a
                                        // number leaves the default.
                                        if (float.TryParse(dr["Difficulty"].ToString(), out glassdiff))
                                            glass.Difficulty = glassdiff;
                                    }
                                }
                                catch
                                {
                                }

                                try
                                {
                                    if (dr["Color"] != DBNull.Value)
                                        glass.Color = dr["Color"].ToString();
                                }
                                catch
                                {
                                }

                                try
                                {
                                    // Texture is the only column checked with Columns.Contains
                                    // before it is read, so a table without it loads normally. The
                                    // other optional columns rely on their catch blocks, because
                                    // reading a missing column throws ArgumentException.
                                    if (dr.Table.Columns.Contains("Texture"))
                                    {
                                        if (dr["Texture"] != DBNull.Value)
                                        {
                                            glass.Texture = dr["Texture"].ToString();
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                // Name has no try of its own. A missing Name column throws to the
                                // outer catch and stops the load, while DBNull just leaves
                                // PartName at its default.
                                if (dr["Name"] != DBNull.Value)
                                    glass.PartName = dr["Name"].ToString();

                                // A piece is added only after every unguarded read above succeeded
                                // for its row.
                                aglass.Add(glass);
#pragma warning restore S2583 // Conditionally executed code should be reachable
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            // The caller cannot tell an empty table from a failed query. Both return an empty
            // list.
            return aglass;
        }

        /// <summary>
        /// Looks up one SG_Dimension row by name and returns its DimensionValue as a double. type
        /// is the key on input; when a row matches, it is overwritten with the raw DimensionValue
        /// text, so on return it holds the unparsed value. No match, or any failure before a row is
        /// read, returns 0 and leaves type unchanged.
        /// </summary>
        public double GetSGDimension(ref string type)
        {
            double dimvalue = 0;
            lock (m_sLocker)
            {
                try
                {
                    string sqlStr = "SELECT SG_Dimension.DimensionValue FROM SG_Dimension with (NOLOCK)  " +
                         "WHERE (((SG_Dimension.Dimension)=@Dimension)) ";

                    using (SqlConnection sqlCon = GetSQLConnection())
                    {
                        SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                        cmd.CommandType = CommandType.Text;
                        // A parameter whose value is null is not sent to SQL Server and the
                        // command fails. The null key is therefore turned into an empty string,
                        // which simply matches rows whose Dimension is ''.
                        cmd.Parameters.AddWithValue("@Dimension", type ?? string.Empty);

                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        DataSet ds = new DataSet();
                        da.Fill(ds, "SG_Dimension");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Each matching row overwrites both type and dimvalue, so with
                            // duplicate keys the last row read wins. A value of "12.5" returns
                            // 12.5. A value of "n/a" sets type to "n/a" but returns 0.0.
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                type = dr.ItemArray[0].ToString();
                                if (!Double.TryParse(type, out dimvalue))
                                    dimvalue = 0.0;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return dimvalue;
        }

        /// <summary>
        /// Updates an existing SG_Dimension row only. When no row has this Dimension, zero rows are
        /// affected and the method returns false; it never inserts a new row.
        /// </summary>
        public bool SetSGDimension(string type, double dimensionvalue)
        {
            lock (m_sLocker)
            {
                int retvalue = 0;
                try
                {
                    string sqlStr = "UPDATE SG_Dimension SET DimensionValue = @DimensionValue WHERE Dimension = @Dimension";

                    using (SqlConnection sqlCon = GetSQLConnection())
                    {
                        SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                        cmd.CommandType = CommandType.Text;
                        // The adapter is only a holder for the command. The update is run directly
                        // with ExecuteNonQuery, not through the adapter's Update method.
                        SqlDataAdapter da = new SqlDataAdapter(cmd);

                        // Update
                        da.UpdateCommand = cmd;
                        da.UpdateCommand.Parameters.AddWithValue("@DimensionValue", dimensionvalue);
                        da.UpdateCommand.Parameters.AddWithValue("@Dimension", type ?? string.Empty);
                        // ExecuteNonQuery returns the number of rows changed. Several rows sharing
                        // the key give a count above 1, which still counts as success below.
                        retvalue = da.UpdateCommand.ExecuteNonQuery(); // 0 is failure, 1 is sucess
                    }
                }
                catch
                {
                }
                // A failed statement and a missing key both end here with retvalue 0. The caller
                // sees false in either case.
                if (retvalue > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Builds a map for every SG_Dimension row whose Dimension ends in "DisplayUnit". The map's
        /// key is the row's second column as text and its value is the third column as an int. The
        /// columns are taken by position from SELECT *, so the result depends on the table's column
        /// order.
        /// </summary>
        public Hashtable GetSGDisplayUnits()
        {
            Hashtable hashUnits = new Hashtable(0);
            lock (m_sLocker)
            {
                try
                {
                    string sqlStr = "SELECT * FROM SG_Dimension  with (NOLOCK) WHERE (((SG_Dimension.Dimension) like '%DisplayUnit')) ";

                    using (SqlConnection sqlCon = GetSQLConnection())
                    {
                        SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                        cmd.CommandType = CommandType.Text;
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        DataSet ds = new DataSet();
                        da.Fill(ds, "SG_Dimension");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // The table is recreated with the row count as its initial capacity.
                            // An empty result keeps the zero-capacity table built earlier.
                            hashUnits = new Hashtable(ds.Tables[0].Rows.Count);

                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                try
                                {
                                    // Hashtable.Add throws on a repeated key, and int.Parse throws
                                    // on text such as "2.5". The inner catch skips just that row,
                                    // so the first row with a given key wins and the rest still
                                    // load.
                                    hashUnits.Add(dr.ItemArray[1].ToString(), int.Parse(dr.ItemArray[2].ToString()));
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return hashUnits;
        }

        /// <summary>
        /// Because the Obsolete attribute is marked as an error, any call to this method fails to
        /// compile. The body returns false without touching the database.
        /// </summary>
        [Obsolete("SaveSGConfiguration is no longer supported and will not save any changes.", true)]
        public bool SaveSGConfiguration(ref int iID, string sFamily, Image oImg, string sXMLData, float fHeight, float fWidth, float fDim1, float fDim2, string sDescription)
        {
            return false;//Using the PplusServices interface now
        }

        public ArrayList GetSGUnitTypes()
        {
            // Produces one string per SG_UnitType row, in the order the server returns them. The
            // list length always equals the row count.
            ArrayList aTypes = new ArrayList();
            lock (m_sLocker)
            {
                try
                {
                    string sqlStr = "SELECT * FROM SG_UnitType with (NOLOCK)  ";

                    using (SqlConnection sqlCon = GetSQLConnection())
                    {
                        SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                        cmd.CommandType = CommandType.Text;
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        DataSet ds = new DataSet();
                        da.Fill(ds, "SG_UnitType");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                string name = "";

                                try
                                {
                                    // The direct cast throws for DBNull or any non-string value.
                                    // The catch then leaves name as "", so such a row appears as
                                    // an empty string rather than being skipped.
                                    name = (string)dr["DisplayName"];
                                }
                                catch
                                {
                                }

                                aTypes.Add(name);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return aTypes;
        }

        public ArrayList GetSGBevelWidthList()
        {

            // Produces one string per SG_BevelWidth row, in server order, using the same pattern
            // as the unit types. If Width is stored as a number rather than text, the string cast
            // fails for every row and each entry becomes "".
            ArrayList arWidths = new ArrayList();

            lock (m_sLocker)
            {
                try
                {
                    string sqlStr = "SELECT * FROM SG_BevelWidth with (NOLOCK)  ";

                    using (SqlConnection sqlCon = GetSQLConnection())
                    {
                        SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                        cmd.CommandType = CommandType.Text;
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        DataSet ds = new DataSet();
                        da.Fill(ds, "SG_BevelWidth");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                string width = "";

                                try
                                {
                                    width = (string)dr["Width"];
                                }
                                catch
                                {
                                }

                                arWidths.Add(width);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return arWidths;
        }

        /// <summary>
        /// Returns the DimensionValue of the 'VisibleLayers' row in SG_Dimension. The result is ""
        /// when there is no such row (Rows[0] throws and is caught), when the value is DBNull (the
        /// cast fails), or when the query fails.
        /// </summary>
        public string GetDefaultVisibleLayers()
        {
            string visiblelayers = "";
            lock (m_sLocker)
            {
                try
                {
                    string sqlStr = "SELECT * FROM SG_Dimension  with (NOLOCK) WHERE (((SG_Dimension.Dimension)='VisibleLayers')) ";

                    using (SqlConnection sqlCon = GetSQLConnection())
                    {
                        SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                        cmd.CommandType = CommandType.Text;

                        SqlDataAdapter da = new SqlDataAdapter(cmd);


                        DataSet ds = new DataSet();
                        da.Fill(ds, "SG_Dimension");

                        // Only the first matching row is used if several rows share the
                        // 'VisibleLayers' key.
                        visiblelayers = (string)ds.Tables[0].Rows[0]["DimensionValue"];
                    }
                }
                catch
                {
                }
            }
            return visiblelayers;
        }

        #endregion

        /// <summary>
        /// Gets the list of deferred conversion data (properties which are populated on a background thread)
        /// </summary>
        /// <returns>Deferred conversion data</returns>
        private List<DeferredConversionData> GetDeferredConversionData()
        {
            // The list is loaded once and kept in m_lDeferredConversionData, so every later call
            // returns the same list object without querying again. This method neither locks
            // m_sLocker nor catches exceptions; database or parse errors reach the caller.
            if (m_lDeferredConversionData == null)
            {
                m_lDeferredConversionData = new List<DeferredConversionData>();
                // This uses the SQLConnectionTypes.Braberen connection rather than the default
                // connection used by the rest of the class.
                using (SqlConnection brabeRenConn = GetSQLConnection(RemoteDataAccess.SQLConnectionTypes.Braberen))
                {
                    SqlCommand getDeferredConv = new SqlCommand("GetDeferredConversionData", brabeRenConn);
                    getDeferredConv.CommandType = CommandType.StoredProcedure;
                    using (SqlDataReader drDeferredData = getDeferredConv.ExecuteReader())
                    {
                        while (drDeferredData.Read())
                        {
                            // ID goes through ToString and int.Parse. Completed is unboxed as
                            // Int32 and then converted, so 0 becomes false and any other value
                            // becomes true; a column of another type such as bit fails the
                            // unboxing cast with InvalidCastException.
                            m_lDeferredConversionData.Add(
                                new DeferredConversionData
                                {
                                    ID = int.Parse(drDeferredData["ID"].ToString()),
                                    Name = drDeferredData["Name"].ToString(),
                                    Completed = Convert.ToBoolean((Int32)drDeferredData["Completed"])
                                }
                            );
                        }
                    }
                }
            }
            return m_lDeferredConversionData;
        }

        #region Project Scrapbook
        /// <summary>
        /// The Obsolete attribute is marked as an error, so any call fails to compile. The body
        /// only returns a new empty list.
        /// </summary>
        [Obsolete("GetSGConfiguration is no longer supported and will return an empty list.", true)]
        public ArrayList GetSGConfiguration()
        {
            return new ArrayList();//Using the PplusServices interface now
        }
        #endregion //Project Scrapbook

        #region ImportExport

        /// <summary>
        /// Gets a data table and a data adapter after being called with teh table that you want retrieved..
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="oDataAdapter"></param>
        /// <returns></returns>
        public DataTable GetDataTable(string sTableName, out ArrayList oDataAdapter, bool closeConnection)
        {
            // oDataAdapter is replaced with a new list on every call. After a successful call it
            // holds the one SqlDataAdapter that filled the table, which the caller can use to push
            // changes back.
            oDataAdapter = new ArrayList();
            try
            {
                DataTable dtReturn = null;
                string sqlQuery = "SELECT * FROM " + sTableName;
                SqlConnection conRemote = null;
                try
                {
                    conRemote = GetSQLConnection();
                    SqlDataAdapter adapterRemote = new SqlDataAdapter(new SqlCommand(sqlQuery, conRemote) { CommandType = CommandType.Text });
                    // The SqlCommandBuilder attaches to the adapter and generates its INSERT,
                    // UPDATE and DELETE commands from the SELECT when Update is called. Update and
                    // delete commands need the table to have a primary key or a unique column.
                    SqlCommandBuilder builderRemote = new SqlCommandBuilder(adapterRemote);
                    oDataAdapter.Add(adapterRemote);
                    DataSet dsRemote = new DataSet();
                    // The table is filled under sTableName so that Tables[sTableName] finds it on
                    // the next line.
                    adapterRemote.Fill(dsRemote, sTableName);
                    dtReturn = dsRemote.Tables[sTableName];
                }
                finally
                {
                    // With closeConnection false, the connection is not disposed. It stays
                    // attached to the returned adapter's select command, and disposing it becomes
                    // the caller's job.
                    if (closeConnection && conRemote != null)
                        conRemote.Dispose();
                }

                return dtReturn;
            }
            catch
            {
            }
            // This line is reached only when an exception escaped the inner block. The connection
            // has already been handled by the finally, and oDataAdapter may still hold the adapter
            // even though no table is returned.
            return null;
        }

        /// <summary>
        /// This overload always disposes the connection after the fill.
        /// </summary>
        public DataTable GetDataTable(string sTableName, out ArrayList oDataAdapter)
        {
            return GetDataTable(sTableName, out oDataAdapter, true);
        }

        #endregion

        #region SGData

		/// <summary>
		/// Adds SGDataNode to the DB
		/// </summary>
		/// <param name="AddTo">Node to be added to</param>
		/// <param name="EntryObj">Node to add</param>
		/// <returns>A flag indicating whether the add was successful or not</returns>
		public bool AddSGData(string AddTo, Object EntryObj)
        {
            lock (m_sLocker)
            {
                // The cast throws InvalidCastException when EntryObj is not an SGDataNode. This
                // method has no outer try, so that error and any query failure reach the caller.
                SGDataNode newdata = (SGDataNode)EntryObj;
                string sqlStr;
                SqlDataAdapter da;
                DataSet ds;
                bool retvalue = false;
                SGDataNode parent = null;

                // Find Parent node
                sqlStr = "SELECT Entries FROM SG_Database with (NOLOCK)   " +
                     "WHERE (((SG_Database.ID)=@id)) ";

                using (SqlConnection sqlCon = GetSQLConnection())
                {
                    SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@id", AddTo ?? string.Empty);

                    da = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    da.Fill(ds, "SG_Database");
                    // parent is built only when the AddTo row exists and its Entries unpack to
                    // non-empty text. Otherwise it stays null.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        string temp = "";
                        DataRow dr = ds.Tables[0].Rows[0];
                        try
                        {
                            temp = Zip.UnZipData((byte[])dr["Entries"]);
                        }
                        catch
                        {
                        }

                        if (temp.Length > 0)
                        {
                            parent = new SGDataNode();
                            parent.LoadEntriesSerialization(temp);
                        }
                    }
                }
                // With no parent found, the table is checked for any rows at all. Only when
                // SG_Database is completely empty is a root row with ID "DATABASE" inserted,
                // holding newdata's serialized entries and SG data and an empty picture, and
                // parent becomes a new in-memory "DATABASE" node.
                if (parent == null)
                {
                    // First Node to be put into DB
                    sqlStr = "SELECT Entries FROM SG_Database with (NOLOCK)  ";

                    using (SqlConnection sqlCon = GetSQLConnection())
                    {
                        SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                        cmd.CommandType = CommandType.Text;

                        da = new SqlDataAdapter(cmd);
                        ds = new DataSet();
                        da.Fill(ds, "SG_Database");
                        if (ds.Tables[0].Rows.Count == 0)
                        {
                            parent = new SGDataNode("DATABASE", "");
                            da = new SqlDataAdapter();
                            da.InsertCommand = new SqlCommand("INSERT INTO SG_Database (ID, Entries, SG, Picture) VALUES(@id,@entries,@sg,@pic)", sqlCon);
                            da.InsertCommand.Parameters.AddWithValue("@id", "DATABASE");
                            da.InsertCommand.Parameters.AddWithValue("@entries", Zip.ZipData(newdata.GetEntriesSerialization()));
                            da.InsertCommand.Parameters.AddWithValue("@sg", Zip.ZipData(newdata.GetSGSerialization()));
                            da.InsertCommand.Parameters.AddWithValue("@pic", new byte[0]);
                            da.InsertCommand.CommandType = CommandType.Text;
                            // The root insert's row count is not checked and does not affect
                            // retvalue. If the table was not empty, parent stays null and the add
                            // below is skipped, so the method returns false.
                            da.InsertCommand.ExecuteNonQuery();
                        }
                    }
                }
                // Add To SG_Database if data exist
                if (parent != null && !parent.DataExist && newdata != null)
                {
                    // The new row's ID is the parent path, a backslash and the node name. For
                    // example, AddTo "DATABASE\Windows" and Name "Arch" give
                    // "DATABASE\Windows\Arch". This step runs only when parent exists, its
                    // DataExist is false and newdata is not null.
                    string newpath = AddTo + "\\" + newdata.Name;
                    sqlStr = "SELECT ID FROM SG_Database  " +
                         "WHERE (((SG_Database.ID)=@id)) ";

                    using (SqlConnection sqlCon = GetSQLConnection())
                    {
                        SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@id", newpath);
                        da = new SqlDataAdapter(cmd);
                        ds = new DataSet();
                        da.Fill(ds, "SG_Database");
                        // An existing row with the same path blocks the add. Nothing is written
                        // and the method returns false, so names under one parent stay unique.
                        if (ds.Tables[0].Rows.Count <= 0)
                        {
                            da = new SqlDataAdapter();

                            // Add to parent
                            parent.Entries.Add(newdata.Name);

                            // Insert new node
                            da.InsertCommand = new SqlCommand("INSERT INTO SG_Database (ID, Entries, SG, Picture) VALUES(@id,@entries,@sg,@pic)", sqlCon);

                            // The picture is stored as BMP bytes. A null Picture leaves the stream
                            // empty, so a zero-length array is passed to Zip.ZipData.
                            MemoryStream ms = new MemoryStream();
                            if (newdata.Picture != null)
                                newdata.Picture.Save(ms, ImageFormat.Bmp);

                            byte[] image = ms.ToArray();

                            da.InsertCommand.Parameters.AddWithValue("@id", newpath);
                            da.InsertCommand.Parameters.AddWithValue("@entries", Zip.ZipData(newdata.GetEntriesSerialization()));
                            da.InsertCommand.Parameters.AddWithValue("@sg", Zip.ZipData(newdata.GetSGSerialization()));
                            da.InsertCommand.Parameters.AddWithValue("@pic", Zip.ZipData(image));
                            da.InsertCommand.CommandType = CommandType.Text;
                            // The parent row is rewritten only after the child insert reports a
                            // row. That update replaces the parent's Entries with the list that
                            // now includes the new name, and sets the parent's SG and Picture to
                            // Zip.ZipData("").
                            if (da.InsertCommand.ExecuteNonQuery() > 0)
                            {
                                try
                                {
                                    da.UpdateCommand = new SqlCommand("UPDATE SG_Database SET Entries = @entries, SG = @sg, Picture = @pic WHERE ID = @id", sqlCon);
                                    da.UpdateCommand.Parameters.AddWithValue("@id", AddTo);
                                    da.UpdateCommand.Parameters.AddWithValue("@entries", Zip.ZipData(parent.GetEntriesSerialization()));
                                    da.UpdateCommand.Parameters.AddWithValue("@sg", Zip.ZipData(""));
                                    da.UpdateCommand.Parameters.AddWithValue("@pic", Zip.ZipData(""));
                                    da.UpdateCommand.CommandType = CommandType.Text;
                                    // retvalue becomes true only when both the insert and the
                                    // parent update affect a row. In every other case the name is
                                    // taken back out of the in-memory parent list.
                                    if (da.UpdateCommand.ExecuteNonQuery() > 0)
                                        retvalue = true;
                                }
                                catch
                                {
                                }
                            }

                            // Do not add to parent
                            if (!retvalue)
                                parent.Entries.Remove(newdata.Name);
                        }
                    }
                }

                // The lock is released as the method returns.
                return retvalue;
            }
        }

		/// <summary>
		/// Removes a node
		/// </summary>
		/// <param name="RemoveFrom">The node from which the EntryObj node is to be removed</param>
		/// <param name="EntryPath">The node to remove</param>
		/// <returns>A boolean indicating whether the operation was successful or not</returns>
		public bool RemoveSGData(string RemoveFrom, string EntryPath)
		{
			// RemoveFrom is the parent's path and EntryPath the child's full path. Both rows are
			// read the same way AddSGData reads its parent: only the Entries column, unpacked and
			// loaded into a fresh SGDataNode.
			bool retvalue = false;
			lock (m_sLocker)
			{
				string sqlStr;
				SqlDataAdapter da;
				DataSet ds;
				SGDataNode parent = null;

				// Find Parent node
				sqlStr = "SELECT Entries FROM SG_Database with (NOLOCK)   " +
					 "WHERE (((SG_Database.ID)=@id)) ";

				using (SqlConnection sqlCon = GetSQLConnection())
				{
					SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
					cmd.CommandType = CommandType.Text;
					cmd.Parameters.AddWithValue("@id", RemoveFrom ?? string.Empty);
					da = new SqlDataAdapter(cmd);
					ds = new DataSet();
					da.Fill(ds, "SG_Database");
					if (ds.Tables[0].Rows.Count > 0)
					{
						string temp = "";
						DataRow dr = ds.Tables[0].Rows[0];
						try
						{
							temp = Zip.UnZipData((byte[])dr["Entries"]);
						}
						catch
						{
						}

						if (temp.Length > 0)
						{
							parent = new SGDataNode();
							parent.LoadEntriesSerialization(temp);
						}
					}
				}

				// child stays null when the EntryPath row is missing or its Entries unpack to
				// nothing.
				SGDataNode child = null;

                // Find the Node being removed
                sqlStr = "SELECT Entries FROM SG_Database with (NOLOCK)   " +
                     "WHERE (((SG_Database.ID)=@id)) ";

                using (SqlConnection sqlCon = GetSQLConnection())
                {
                    SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@id", EntryPath ?? string.Empty);
                    da = new SqlDataAdapter(cmd);
                    ds = new DataSet();
                    da.Fill(ds, "SG_Database");
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        string temp = "";
                        DataRow dr = ds.Tables[0].Rows[0];
                        try
                        {
                            temp = Zip.UnZipData((byte[])dr["Entries"]);
                        }
                        catch
                        {
                        }

                        if (temp.Length > 0)
                        {
                            child = new SGDataNode();
                            child.LoadEntriesSerialization(temp);
                        }
                    }
                }

                // Remove Node
                try
                {
                    // Isdel holds the number of rows the delete removed, and stays 0 when no
                    // delete runs.
                    int Isdel = 0;

                    // Only a leaf is deleted: the child must have loaded, have no entries of its
                    // own, and have its Name listed in the parent's Entries.
                    if (child != null && child.Entries.Count <= 0 && parent != null)
                    {
                        if (parent.Entries.Contains(child.Name))
                        {
                            // Single Node exist from SG_Database
                            using (SqlConnection sqlCon = GetSQLConnection())
                            {
                                // The adapter from the last query is reused only to hold the
                                // delete command, which runs directly on a new connection.
                                da.DeleteCommand = new SqlCommand("DELETE FROM SG_Database WHERE ID = @id", sqlCon);
                                da.DeleteCommand.Parameters.AddWithValue("@id", EntryPath);
                                da.DeleteCommand.CommandType = CommandType.Text;
                                Isdel = da.DeleteCommand.ExecuteNonQuery();
                            }
                        }
                    }

                    // Remove parent from key
                    string name = EntryPath.Replace(RemoveFrom + "\\", string.Empty);

                    // The name is EntryPath with the "RemoveFrom\" text removed; for example,
                    // "DATABASE\Windows" and "DATABASE\Windows\Arch" give "Arch". The parent is
                    // rewritten when a row was deleted, or when no child row exists but the name
                    // is still listed, which clears a leftover entry.
                    if (Isdel > 0 || (child == null && parent != null && parent.Entries.Contains(name)))
                    {
                        parent.Entries.Remove(name);

                        int Isupdate = 0;

                        using (SqlConnection sqlCon = GetSQLConnection())
                        {
                            // Remove Single parent key from SG_Database
                            da.UpdateCommand = new SqlCommand("UPDATE SG_Database SET Entries = @entries, SG = @sg, Picture = @pic WHERE ID = @id", sqlCon);
                            da.UpdateCommand.Parameters.AddWithValue("@id", RemoveFrom);
                            // As in AddSGData, the parent's Entries are replaced and its SG and
                            // Picture columns are set to Zip.ZipData("").
                            da.UpdateCommand.Parameters.AddWithValue("@entries", Zip.ZipData(parent.GetEntriesSerialization()));
                            da.UpdateCommand.Parameters.AddWithValue("@sg", Zip.ZipData(""));
                            da.UpdateCommand.Parameters.AddWithValue("@pic", Zip.ZipData(""));
                            da.UpdateCommand.CommandType = CommandType.Text;
                            Isupdate = da.UpdateCommand.ExecuteNonQuery();
                        }

                        // retvalue becomes true only when the parent row update affects a row.
                        if (Isupdate > 0)
                            retvalue = true;
                    }
                }
                catch
                {
                }
            }
            return retvalue;
        }

		/// <summary>
		/// Gets the entries from the specified node.
		/// </summary>
		/// <param name="path">The path for the node.</param>
		/// <returns>Returns an object containing the node, the object is an instance of the SGDataNode class.</returns>
		public object GetSGEntries(string path)
		{
			// Loads only the Entries column for the path, so the returned node carries no SG data
			// or picture. Its Entries are put in order with their Sort method. When the row is
			// missing, its Entries unpack to nothing, or the query fails, the method returns null.
			SGDataNode retvalue = null;
			lock (m_sLocker)
			{
				try
				{
					string sqlStr = "SELECT Entries FROM SG_Database with (NOLOCK)   " +
									 "WHERE (((SG_Database.ID)=@id)) ";

					using (SqlConnection sqlCon = GetSQLConnection())
					{
						SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
						cmd.CommandType = CommandType.Text;
						cmd.Parameters.AddWithValue("@id", path ?? string.Empty);
						SqlDataAdapter da = new SqlDataAdapter(cmd);
						DataSet ds = new DataSet();
						da.Fill(ds, "SG_Database");
						if (ds.Tables[0].Rows.Count > 0)
						{
							// When several rows share the ID, each non-empty one replaces
							// retvalue, so the last one read is returned.
							foreach (DataRow dr in ds.Tables[0].Rows)
							{
								string temp = "";
								try
								{
									temp = Zip.UnZipData((byte[])dr["Entries"]);
								}
								catch
								{
								}

								if (temp.Length > 0)
								{
									retvalue = new SGDataNode();
									retvalue.LoadEntriesSerialization(temp);
								}
							}
							retvalue.Entries.Sort();
						}
					}
				}
				catch
				{
				}
			}
			return retvalue;
		}

		/// <summary>
		/// Gets a node and its corresponding data
		/// </summary>
		/// <param name="EntryPath">The path of the node to get</param>
		/// <returns>The node</returns>
		public object GetSGData(string EntryPath)
		{
			// Builds the full node for one path. The SG column is loaded first, then the picture,
			// then Entries. Returns null when no row matches or when unpacking SG throws, because
			// Entries are loaded only into an existing node.
			SGDataNode retvalue = null;
			lock (m_sLocker)
			{
				try
				{
					string sqlStr = "SELECT * FROM SG_Database  with (NOLOCK)  " +
									"WHERE (((SG_Database.ID)=@id)) ";

					using (SqlConnection sqlCon = GetSQLConnection())
					{
						SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
						cmd.CommandType = CommandType.Text;
						cmd.Parameters.AddWithValue("@id", EntryPath ?? string.Empty);
						SqlDataAdapter da = new SqlDataAdapter(cmd);
						DataSet ds = new DataSet();
						da.Fill(ds, "SG_Database");
						if (ds.Tables[0].Rows.Count > 0)
						{
							DataRow dr = ds.Tables[0].Rows[0];
							string sg = "";
							try
							{
								sg = Zip.UnZipData((byte[])dr["SG"]);
								// The node is created before the SG length check. A row whose SG
								// unpacks to "" still yields a node, with no SG data or picture
								// but with its Entries.
								retvalue = new SGDataNode();
								if (sg.Length > 0)
								{
									retvalue.LoadSGSerialization(sg);
									// A picture that fails to unpack or decode is dropped by its
									// own catch, so the SG data already loaded is kept.
									try
									{
										byte[] image = Zip.UnZipDataByte((byte[])dr["Picture"]);
										if (image.Length != 0)
										{
											MemoryStream byteStream = new MemoryStream(image, true);
											byteStream.Write(image, 0, image.Length);

											retvalue.Picture = new Bitmap(byteStream);
										}
									}
									catch
									{
									}
								}
							}
							catch
							{
							}

							try
							{
								// The same variable is reused for the Entries text once the SG
								// text is no longer needed.
								sg = Zip.UnZipData((byte[])dr["Entries"]);
								if (retvalue != null && sg.Length > 0)
								{
									retvalue.LoadEntriesSerialization(sg);
								}
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}
			}
			return retvalue;
		}

		/// <summary>
		/// Gets a piture from the node with the given path.
		/// </summary>
		/// <param name="EntryPath">The path of the node from whihc the picture is to be fetched.</param>
		/// <returns>The required picture.</returns>
		public Image GetSGPicture(string EntryPath)
		{
			// Returns the node's picture, or null when no row matches, the stored bytes unpack to
			// nothing, or unpacking or decoding throws.
			Image retvalue = null;
			lock (m_sLocker)
			{
				try
				{
					string sqlStr = "SELECT * FROM SG_Database  with (NOLOCK)  " +
									"WHERE (((SG_Database.ID)=@id)) ";

					using (SqlConnection sqlCon = GetSQLConnection())
					{
						SqlCommand cmd = new SqlCommand(sqlStr, sqlCon);
						cmd.CommandType = CommandType.Text;
						cmd.Parameters.AddWithValue("@id", EntryPath ?? string.Empty);
						SqlDataAdapter da = new SqlDataAdapter(cmd);
						DataSet ds = new DataSet();
						da.Fill(ds, "SG_Database");
						if (ds.Tables[0].Rows.Count > 0)
						{
							DataRow dr = ds.Tables[0].Rows[0];

							try
							{
								byte[] image = Zip.UnZipDataByte((byte[])dr["Picture"]);
								if (image.Length != 0)
								{
									MemoryStream byteStream = new MemoryStream(image, true);
									byteStream.Write(image, 0, image.Length);
									// As elsewhere, the stream is left open because the Bitmap
									// keeps reading from it.
									retvalue = new Bitmap(byteStream);
								}
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}
			}
			return retvalue;
		}

		/// <summary>
		/// Renames a node
		/// </summary>
		/// <param name="RenameAt">The node to be added to with the new name.</param>
		/// <param name="EntryPath">The node currently having the same name as the new node</param>
		/// <param name="NewEntry">The new name for the node</param>
		/// <returns>A flag indicating whether the rename was performed properly or not.</returns>
		public bool RenameSGData(string RenameAt, string EntryPath, string NewEntry)
        {
            // GetSGData, AddSGData and RemoveSGData lock m_sLocker again while it is already held
            // here. C# lock is re-entrant on the same thread, so the nested calls do not deadlock,
            // and the whole rename runs under one lock hold.
            lock (m_sLocker)
            {
                bool retvalue = false;

                // Only a leaf can be renamed: the node must load and have no entries.
                SGDataNode node = (SGDataNode)GetSGData(EntryPath);

                // Check childs
                if (node != null && node.Entries.Count <= 0)
                {
                    // The rename is an add followed by a remove: the node, carrying NewEntry as
                    // its name, is added under RenameAt, and then EntryPath is removed from
                    // RenameAt. Adding first means a failed add leaves the original row untouched.
                    // The result is true only when both steps succeed.
                    node.Name = NewEntry;

                    if (AddSGData(RenameAt, node))
                    {
                        if (RemoveSGData(RenameAt, EntryPath))
                            retvalue = true;
                    }
                }
                return retvalue;
            }
        }

        /// <summary>
        /// GetAltDescriptions Gets the alternate Descriptions (if any) for a particular client defined on the server
        /// </summary>
        /// <param name="ClientID"></param>
        /// <param name="TreeNodeAltDescriptions"></param>
        /// <param name="WindowSetAltDescriptions"></param>
        /// <param name="pplusConn"></param>
        private void GetAltDescriptions(System.Guid ClientID, Hashtable TreeNodeAltDescriptions, Hashtable WindowSetAltDescriptions, SqlConnection pplusConn)
        {
            // Fills the two caller-owned hashtables with alternate names for ClientID, keyed by
            // tree ID and window set ID. pplusConn must already be open, since ExecuteReader
            // requires an open connection. There is no lock and no catch here, so errors reach the
            // caller.
            SqlParameter ParamClientID;
            SqlCommand cmdAlts;

            // Compares the enum values as integers, relying on DBSchemaVersions being numbered in
            // release order. Newer schemas use the GetAltDescriptions stored procedure; older ones
            // query TreeToClient directly. Both forms take the same @ClientID parameter.
            if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.v8_3_0)
            {
                cmdAlts = new SqlCommand("GetAltDescriptions", pplusConn);
                cmdAlts.CommandType = CommandType.StoredProcedure;
            }
            else
            {
                cmdAlts = new SqlCommand("Select WindowSetID,AlternateWSName,TreeID,AlternateNodeName from TreeToClient WITH (NOLOCK) where ClientID = @ClientID", pplusConn);
                cmdAlts.CommandType = CommandType.Text;
            }
            // The typed UniqueIdentifier parameter sends ClientID as a GUID rather than as text.
            ParamClientID = new SqlParameter("@ClientID", System.Data.SqlDbType.UniqueIdentifier);
            ParamClientID.Value = ClientID;

            cmdAlts.Parameters.Add(ParamClientID);
            using (SqlDataReader dataReader = cmdAlts.ExecuteReader())
            {

                while (dataReader.Read())
                {
                    // A row can carry a tree alias, a window set alias, both or neither; each is
                    // added only when its ID is not DBNull. For example, WindowSetID 7,
                    // AlternateWSName "Bay" and TreeID NULL add only 7 → "Bay". The (int) unboxing
                    // requires int columns, and Hashtable.Add throws on a repeated ID, which
                    // leaves the rows already read in the tables.
                    object temp = dataReader["TreeID"];

                    if (temp != DBNull.Value)
                    {
                        TreeNodeAltDescriptions.Add((int)temp, dataReader["AlternateNodeName"].ToString());
                    }

                    temp = dataReader["WindowSetID"];

                    if (temp != DBNull.Value)
                    {
                        WindowSetAltDescriptions.Add((int)temp, dataReader["AlternateWSName"].ToString());
                    }
                }
            }
        }

        #endregion
    }

}
