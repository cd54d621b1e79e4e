/*
 * Reads stained-glass catalog data from the shared pplusConn connection (spacers, boxes, caming,
 * groove types, metal materials, clusters, glass pieces, bevel widths, unit names and named
 * dimension settings) and turns each row into a part object or plain value inside an ArrayList or
 * Hashtable. Most queries build SQL text, bind any filter values through DBFactory for the current
 * m_ProviderType, fill a DataSet through a data adapter, and copy columns field by field, all
 * while holding m_oLocker so calls on the shared connection do not overlap. Errors are caught and
 * ignored: a failed query returns whatever was collected so far, often an empty collection, and a
 * bad column usually leaves only that one property at its default. SetSGDimension writes one
 * dimension value back, GetDataTable hands a filled table and its adapter to the caller after
 * checking the table name, and the IAppDataAccess members at the end return fixed false or null
 * values.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.Drawing;
using System.IO;
using ZALDETIA.CommonLibrary;
using System.Data;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
	public partial class LocalDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
        #region Stained Glass Queries

        /// <summary>
        /// Returns Spacer objects from SG_Spacer ordered by type. An empty sSpacerType or
        /// sSpacerWidth means no filter on that column, and a positive fSpacerMaxThickness also
        /// trims the result by thickness. A null filter string throws inside the try, so the caller
        /// gets an empty list rather than an exception.
        /// </summary>
        public ArrayList GetSGSpacerList(string sSpacerType, string sSpacerWidth, float fSpacerMaxThickness)
        {
            ArrayList list = new ArrayList();

            lock (m_oLocker)
            {
                try
                {
                    // The WHERE clause is assembled from pieces. For example, type only gives
                    // "SELECT * FROM SG_Spacer  WHERE (((SG_Spacer.Type)=@Type)) ORDER BY
                    // SG_Spacer.Type ", both filters join their two tests with AND, and neither
                    // filter leaves out WHERE entirely.
                    string strCmd = "SELECT * FROM SG_Spacer ";
                    if (sSpacerType.Length > 0 || sSpacerWidth.Length > 0)
                        strCmd += " WHERE";
                    if (sSpacerType.Length > 0)
                        strCmd += " (((SG_Spacer.Type)=@Type))";
                    if (sSpacerType.Length > 0 && sSpacerWidth.Length > 0)
                        strCmd += " AND";
                    if (sSpacerWidth.Length > 0)
                        strCmd += " (((SG_Spacer.Width)=@Width))";
                    strCmd += " ORDER BY SG_Spacer.Type ";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        // Parameters are added under the same conditions and in the same order as
                        // their placeholders in the text (Type before Width). Providers that bind
                        // by position, such as OLE DB, depend on that match, so keep the clause
                        // and parameter code in step.
                        if (sSpacerType.Length > 0)
                            cmd.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Type", sSpacerType));
                        if (sSpacerWidth.Length > 0)
                            cmd.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Width", sSpacerWidth));
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                       
                        {
                            DataSet dsIn = new DataSet();
                            // Fill puts the result set in Tables[0], which the loop below reads.
                            dbAdpt.Fill(dsIn);

                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsIn.Tables[0].Rows)
                                {
                                    Spacer spacer = new Spacer();

                                    // Each column is copied in its own try because casting DBNull
                                    // to string throws InvalidCastException. A null or missing
                                    // column therefore leaves only that property unset, and the
                                    // spacer is still added.
                                    try
                                    {
                                        spacer.Thickness = (string)dr["Thickness"];
                                    }
                                    catch { }

                                    try
                                    {
                                        spacer.WidthInch = (string)dr["Width"];
                                    }
                                    catch { }

                                    try
                                    {
                                        spacer.Heartline = (string)dr["Heartline"];
                                    }
                                    catch { }

                                    try
                                    {
                                        spacer.Type = (string)dr["Type"];
                                    }
                                    catch { }

                                    try
                                    {
                                        spacer.ChannelType = (string)dr["ChannelType"];
                                    }
                                    catch { }

                                    try
                                    {
                                        spacer.PartName = (string)dr["Name"];
                                    }
                                    catch { }

                                    try
                                    {
                                        spacer.PartNumber = (string)dr["PartNumber"];
                                    }
                                    catch { }

                                    try
                                    {
                                        spacer.Description = (string)dr["Description"];
                                    }
                                    catch { }

                                    list.Add(spacer);
                                }
                                // The thickness filter runs only after every row has been mapped,
                                // and it removes entries from the same list in place.
                                if (fSpacerMaxThickness > 0)
                                {
                                    for (int i = 0; i < list.Count; i++)
                                    {
                                        // Spacers thicker than the requested maximum are
                                        // dropped, so a positive fSpacerMaxThickness works as an
                                        // upper-bound filter. Zero or a negative value keeps
                                        // every row.
                                        if ((float)SGFunctions.GetDecimal(((Spacer)list[i]).Thickness) > fSpacerMaxThickness)
                                        {
                                            // Decrementing i after RemoveAt makes the loop look at
                                            // the same index again, which now holds the next
                                            // element. With [a, b, c] and b removed at i = 1, i
                                            // drops to 0, the loop raises it to 1, and c is
                                            // checked rather than skipped.
                                            list.RemoveAt(i--);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }
            // Never null. After any error this is the list as far as it got, or empty.
            return list;
        }

        /// <summary>
        /// Returns Box objects from SG_Box ordered by type, filtered by type and/or width. An empty
        /// string disables that filter, and a null string ends in the catch with an empty list.
        /// </summary>
        public ArrayList GetSGBoxList(string sBoxType, string sBoxWidth)
        {
            ArrayList list = new ArrayList();

            lock (m_oLocker)
            {
                try
                {
                    string strCmd = "SELECT * FROM SG_Box ";
                    // Both filters are handled together here. In the else branch at most one of
                    // the two ifs can be true, so only one WHERE is ever appended. Type only gives
                    // "SELECT * FROM SG_Box WHERE (((SG_Box.Type)=@Type)) ORDER BY SG_Box.Type ".
                    if (sBoxType.Length > 0 && sBoxWidth.Length > 0)
                        strCmd = strCmd + "WHERE (((SG_Box.Type)=@Type) AND ((SG_Box.Width)=@Width)) ";
                    else
                    {
                        if (sBoxType.Length > 0)
                            strCmd = strCmd + "WHERE (((SG_Box.Type)=@Type)) ";
                        if (sBoxWidth.Length > 0)
                            strCmd = strCmd + "WHERE (((SG_Box.Width)=@Width)) ";
                    }
                    strCmd += "ORDER BY SG_Box.Type ";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        // Bound under the same conditions as the placeholders above, in text
                        // order, so Type always comes before Width.
                        if (sBoxType.Length > 0)
                            cmd.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Type", sBoxType));
                        if (sBoxWidth.Length > 0)
                            cmd.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Width", sBoxWidth));
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                       
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);

                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsIn.Tables[0].Rows)
                                {
                                    Box box = new Box();

                                    // Each column is copied separately so that a DBNull or missing
                                    // value skips just that property of the box.
                                    try
                                    {
                                        box.WidthInch = (string)dr["Width"];
                                    }
                                    catch { }

                                    try
                                    {
                                        box.Type = (string)dr["Type"];
                                    }
                                    catch { }

                                    try
                                    {
                                        box.Material = (string)dr["Material"];
                                    }
                                    catch { }

                                    try
                                    {
                                        box.PartName = (string)dr["Name"];
                                    }
                                    catch { }

                                    try
                                    {
                                        box.PartNumber = (string)dr["PartNumber"];
                                    }
                                    catch { }
                                    try
                                    {
                                        // The HeartlineOffset column feeds the HeartlineInch
                                        // property.
                                        box.HeartlineInch = (string)dr["HeartlineOffset"];
                                    }
                                    catch { }

                                    try
                                    {
                                        box.Description = (string)dr["Description"];
                                    }
                                    catch { }
                                    // The box is added even if every field assignment failed, so
                                    // row count and list count stay equal.
                                    list.Add(box);
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }
            return list;
        }

        /// <summary>
        /// With a material, returns the distinct SG_Caming rows linked to that box material through
        /// SG_BoxToCaming. With an empty material, returns every SG_Caming row. Neither query has
        /// an ORDER BY, so the order is whatever the provider returns.
        /// </summary>
        public ArrayList GetSGCamingList(string sMaterial)
        {
            ArrayList list = new ArrayList();

            lock (m_oLocker)
            {
                try
                {
                    string strCmd;

                    if (sMaterial.Length > 0)
                    {
                        strCmd = "SELECT DISTINCT SG_Caming.* ";  // from SG_Box, SG_BoxToCaming, and SG_Caming
                        // The join goes from SG_Box.Material to SG_BoxToCaming.Box and then from
                        // SG_BoxToCaming.Caming to SG_Caming.Material. When several SG_Box rows
                        // share one material, each caming row would appear once per box row, and
                        // the DISTINCT above collapses those repeats.
                        strCmd += "FROM (SG_Box INNER JOIN SG_BoxToCaming ON SG_Box.Material = SG_BoxToCaming.Box) INNER JOIN SG_Caming ON SG_BoxToCaming.Caming = SG_Caming.Material ";
                        strCmd = strCmd + "WHERE (((SG_BoxToCaming.Box)=@Box)) ";
                    }
                    else
                        strCmd = "SELECT * FROM SG_Caming ";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        // @Box is bound only in the join branch, because the plain SELECT has no
                        // placeholder.
                        if (sMaterial.Length > 0)
                            cmd.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Box", sMaterial));
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                       
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);

                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsIn.Tables[0].Rows)
                                {
                                    Caming caming = new Caming();

                                    // Each column is copied in its own try, so a DBNull or missing
                                    // value leaves only that property of the caming at its
                                    // default.
                                    try
                                    {
                                        caming.WidthInch = (string)dr["Width"];
                                    }
                                    catch { }

                                    try
                                    {
                                        caming.Material = (string)dr["Material"];
                                    }
                                    catch { }

                                    try
                                    {
                                        caming.PartName = (string)dr["Name"];
                                    }
                                    catch { }

                                    try
                                    {
                                        caming.PartNumber = (string)dr["PartNumber"];
                                    }
                                    catch { }

                                    try
                                    {
                                        caming.Description = (string)dr["Description"];
                                    }
                                    catch { }

                                    try
                                    {
                                        caming.HeartlineInch = (string)dr["HeartlineOffset"];
                                    }
                                    catch { }

                                    list.Add(caming);
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }
            return list;
        }

        /// <summary>
        /// Returns each distinct SG_Caming width as a string, in no defined order.
        /// </summary>
        public ArrayList GetSGCamingWidths()
        {
            ArrayList list = new ArrayList();

            lock (m_oLocker)
            {
                try
                {
                    string strCmd = "SELECT DISTINCT Width FROM SG_Caming ";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                       
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);

                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsIn.Tables[0].Rows)
                                {
                                    try
                                    {
                                        // A width that is not a string, including DBNull, fails
                                        // the cast and is skipped. The list can therefore be
                                        // shorter than the row count.
                                        list.Add((string)dr["Width"]);
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }
            return list;
        }

        /// <summary>
        /// Reads SG_GrooveTypes with a data reader instead of an adapter and does not take
        /// m_oLocker. ExecuteReader needs pplusConn to be open already, whereas DataAdapter.Fill
        /// opens and closes a closed connection itself. A closed connection ends in the catch with
        /// an empty list.
        /// </summary>
        public ArrayList GetSGGrooveTypeList()
        {
            ArrayList grooveTypeList = new ArrayList();

            try
            {
                using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, "SELECT * FROM SG_GrooveTypes", pplusConn))
                {
                    using (DbDataReader d = cmd.ExecuteReader())
                    {
                        while (d.Read())
                        {
                            Groove groove = new Groove();
                            // GetInt32 and GetString throw on DBNull or on a column of another
                            // type. Because the single try wraps the whole loop, one such row
                            // stops reading, and the list keeps only the rows before it.
                            groove.ID = d.GetInt32(d.GetOrdinal("ID"));
                            groove.Name = d.GetString(d.GetOrdinal("Name"));
                            groove.Description = d.GetString(d.GetOrdinal("Description"));
                            grooveTypeList.Add(groove);
                        }
                    }
                }
            }
            catch
            { }

            return (grooveTypeList);
        }

        /// <summary>
        /// Same reader-based pattern as the groove list, but over SG_MetalMaterials, and also
        /// without m_oLocker.
        /// </summary>
        public ArrayList GetSGMetalMaterialList()
        {
            ArrayList metalMaterialList = new ArrayList();

            try
            {
                using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, "SELECT * FROM SG_MetalMaterials", pplusConn))
                {
                    using (DbDataReader d = cmd.ExecuteReader())
                    {
                        while (d.Read())
                        {
                            MetalMaterial metalMaterial = new MetalMaterial();
                            // A null or mistyped ID, Name or Description stops the loop here, and
                            // the list keeps the materials read before that row.
                            metalMaterial.ID = d.GetInt32(d.GetOrdinal("ID"));
                            metalMaterial.Name = d.GetString(d.GetOrdinal("Name"));
                            metalMaterial.Description = d.GetString(d.GetOrdinal("Description"));
                            metalMaterialList.Add(metalMaterial);
                        }
                    }
                }
            }
            catch
            { }

            return (metalMaterialList);
        }

        /// <summary>
        /// Returns ClusterPiece objects from SG_Clusters ordered by Name. An empty sClusterType
        /// means no filter on Type.
        /// </summary>
        public ArrayList GetSGClusterList(string sClusterType)
        {
            ArrayList list = new ArrayList();

            lock (m_oLocker)
            {
                try
                {
                    string strCmd = "select * from SG_Clusters";

                    if (sClusterType.Length > 0)
                        strCmd = strCmd + " where Type = @Type";

                    strCmd += " order by Name";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        if (sClusterType.Length > 0)
                            cmd.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Type", sClusterType));
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                       
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);

                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsIn.Tables[0].Rows)
                                {
                                    ClusterPiece cp = new ClusterPiece();

                                    // ID is parsed outside any per-field try, so every row needs
                                    // an integer ID. A DBNull ("" after ToString) or non-numeric
                                    // ID throws to the outer catch, and the list keeps only the
                                    // earlier pieces.
                                    cp.FriendlyID = Int32.Parse(dr["ID"].ToString());

                                    try
                                    {
                                        // DBNull.ToString() returns an empty string, so a null
                                        // Name becomes "" rather than throwing. The try only
                                        // guards against a missing column.
                                        cp.Name = dr["Name"].ToString();
                                    }
                                    catch { }

                                    try
                                    {
                                        cp.PartNumber = dr["PartNumber"].ToString();
                                    }
                                    catch
                                    {
                                        // If the column is missing, PartNumber is set to ""
                                        // explicitly.
                                        cp.PartNumber = "";
                                    }

                                    try
                                    {
                                        cp.Description = dr["Description"].ToString();
                                    }
                                    catch
                                    {
                                        cp.Description = "";
                                    }

                                    try
                                    {
                                        // A DBNull HasBevel leaves the property untouched.
                                        // Otherwise its text is parsed: a boolean column gives
                                        // "True" or "False", which parse, while a value such as
                                        // "1" fails TryParse, so hasBevel and HasBevel become
                                        // false.
                                        if (dr["HasBevel"] != System.DBNull.Value)
                                        {
                                            bool hasBevel;
                                            bool.TryParse(dr["HasBevel"].ToString(), out hasBevel);
                                            cp.HasBevel = hasBevel;
                                        }
                                    }
                                    catch
                                    {
                                        cp.HasBevel = false;
                                    }
                                    try
                                    {
                                        if (dr["SolderCount"] != System.DBNull.Value)
                                        {
                                            Int32 solderCount;
                                            // int.TryParse sets solderCount to 0 on failure. "3"
                                            // gives SolderCount 3, and "abc" or "2.5" gives 0.
                                            int.TryParse(dr["SolderCount"].ToString(), out solderCount);
                                            cp.SolderCount = solderCount;
                                        }

                                    }
                                    catch
                                    {
                                        cp.SolderCount = 0;
                                    }

                                    try
                                    {
                                        if (dr["DXF"] != System.DBNull.Value)
                                        {
                                            // The stored DXF bytes are passed through
                                            // Zip.UnZipDataByte, and its output becomes the
                                            // piece's DXF. If that call or the cast throws, DXF
                                            // keeps its default.
                                            cp.DXF = Zip.UnZipDataByte((byte[])dr["DXF"]);
                                        }
                                    }
                                    catch { }

                                    try
                                    {
                                        if (dr["DXFImage"] != System.DBNull.Value)
                                        {
                                            byte[] bImg;
                                            bImg = Zip.UnZipDataByte((byte[])dr["DXFImage"]);
                                            // An empty result leaves Image unset. If the bytes
                                            // cannot be read as a Bitmap, the exception is caught
                                            // and the piece is still added without an image.
                                            if (bImg.Length > 0)
                                            {
                                                MemoryStream m = new MemoryStream(bImg, true);
                                                m.Write(bImg, 0, bImg.Length);
                                                cp.Image = new Bitmap(m);
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    // The piece is added whatever happened to its optional fields.
                                    // Only a bad ID stops the loop.
                                    list.Add(cp);
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }
            return list;
        }

        /// <summary>
        /// Returns one string per SG_ClusterTypes row, taken from its ClusterTypes column, in no
        /// defined order.
        /// </summary>
        public ArrayList GetSGClusterTypes()
        {
            ArrayList list = new ArrayList();

            lock (m_oLocker)
            {
                try
                {
                    string strCmd = "select * from SG_ClusterTypes";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                       
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);

                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsIn.Tables[0].Rows)
                                {
                                    // A DBNull value becomes "" through ToString. A missing
                                    // ClusterTypes column throws on the first row and returns an
                                    // empty list.
                                    list.Add(dr["ClusterTypes"].ToString());
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }
            return list;
        }

        /// <summary>
        /// Returns all of the available stained glass pieces that are currently available for the configurator
        /// </summary>
        /// <returns></returns>
        public ArrayList GetStainedGlassList()
        {
            ArrayList list = new ArrayList();

            lock (m_oLocker)
            {
                try
                {
                    // Results are ordered by GlassID, so the list follows catalog ID order.
                    string strCmd = "select * from SG_Glass order by GlassID";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                       
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);

                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsIn.Tables[0].Rows)
                                {
                                    // grainDir is reused as a scratch float for both
                                    // GrainDirection and Difficulty parsing.
                                    float grainDir = 0;
                                    SGPiece sgp = new SGPiece();
                                    // GlassID and PartNumber are read outside any per-field try. A
                                    // missing or non-integer GlassID, or a missing PartNumber
                                    // column, ends the loop in the outer catch. A DBNull
                                    // PartNumber becomes "".
                                    sgp.FriendlyID = Int32.Parse(dr["GlassID"].ToString());
                                    sgp.PartNumber = dr["PartNumber"].ToString();

                                    try
                                    {
                                        if (dr["Thickness"] != System.DBNull.Value)
                                        {
                                            // Thickness is kept as text exactly as stored.
                                            sgp.Thickness = dr["Thickness"].ToString();
                                        }
                                    }
                                    catch { }

                                    try
                                    {
                                        // Handled the same way as cluster images: the bytes go
                                        // through Zip.UnZipDataByte, an empty result means no
                                        // image, and a decoding failure just leaves Image unset.
                                        if (dr["GlassImage"] != System.DBNull.Value)
                                        {
                                            byte[] bImg;
                                            bImg = Zip.UnZipDataByte((byte[])dr["GlassImage"]);
                                            if (bImg.Length > 0)
                                            {
                                                MemoryStream m = new MemoryStream(bImg, true);
                                                m.Write(bImg, 0, bImg.Length);
                                                sgp.Image = new Bitmap(m);
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    try
                                    {
                                        bool grainBool;
                                        // The HasBevel column sets the CanBevel property, and only
                                        // when its text parses as a boolean. Otherwise CanBevel
                                        // keeps the SGPiece default.
                                        if ((dr["HasBevel"] != System.DBNull.Value) && (bool.TryParse(dr["HasBevel"].ToString(), out grainBool)))
                                        {
                                            sgp.CanBevel = grainBool;
                                        }
                                    }
                                    catch { }

                                    try
                                    {
                                        bool grainBool;
                                        if ((dr["HasGrain"] != System.DBNull.Value) && (bool.TryParse(dr["HasGrain"].ToString(), out grainBool)))
                                        {
                                            sgp.HasGrain = grainBool;
                                        }
                                    }
                                    catch { }

                                    try
                                    {
                                        if (dr["GrainDirection"] != System.DBNull.Value)
                                        {
                                            grainDir = sgp.GrainDirection;
                                            // float.TryParse writes 0 to grainDir on failure, but
                                            // the property is assigned only on success, so an
                                            // unparseable value leaves GrainDirection as it was.
                                            // Parsing uses the current culture, so "12.5" and
                                            // "12,5" are read differently from one locale to
                                            // another.
                                            if (float.TryParse(dr["GrainDirection"].ToString(), out grainDir))
                                            {
                                                sgp.GrainDirection = grainDir;
                                            }
                                        }
                                    }
                                    catch { }

                                    try
                                    {
                                        if (dr["Description"] != System.DBNull.Value)
                                        {
                                            sgp.Description = dr["Description"].ToString();
                                        }
                                    }
                                    catch { }

                                    try
                                    {
                                        if (dr["Difficulty"] != System.DBNull.Value)
                                        {
                                            grainDir = sgp.Difficulty;
                                            // Same pattern as GrainDirection: Difficulty changes
                                            // only when the text parses as a float.
                                            if (float.TryParse(dr["Difficulty"].ToString(), out grainDir))
                                            {
                                                sgp.Difficulty = grainDir;
                                            }
                                        }
                                    }
                                    catch { }

                                    try
                                    {
                                        if (dr["Color"] != System.DBNull.Value)
                                        {
                                            sgp.Color = dr["Color"].ToString();
                                        }
                                    }
                                    catch { }

                                    try
                                    {
                                        // Texture is optional. The Columns.Contains check lets
                                        // tables without that column load quietly, leaving Texture
                                        // at its default.
                                        if (dr.Table.Columns.Contains("Texture") && dr["Texture"] != System.DBNull.Value)
                                        {
                                            sgp.Texture = dr["Texture"].ToString();
                                        }
                                    }
                                    catch
                                    { }

                                    // Name is read outside any try. A DBNull leaves PartName at
                                    // its default, but a missing Name column ends the loop in the
                                    // outer catch.
                                    if (dr["Name"] != System.DBNull.Value)
                                    {
                                        sgp.PartName = dr["Name"].ToString();
                                    }

                                    list.Add(sgp);
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }

            return list;
        }

        /// <summary>
        /// Returns one string per SG_BevelWidth row, in no defined order.
        /// </summary>
        public ArrayList GetSGBevelWidthList()
        {
            ArrayList list = new ArrayList();

            lock (m_oLocker)
            {
                try
                {
                    string strCmd = "SELECT * FROM SG_BevelWidth ";
                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                        
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);

                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsIn.Tables[0].Rows)
                                {
                                    string str = "";
                                    // A non-string or null Width is added as "" rather than
                                    // skipped, so list positions match row positions, unlike the
                                    // caming width list.
                                    try { str = (string)dr["Width"]; }
                                    catch { }
                                    list.Add(str);
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }
            return list;
        }

        /// <summary>
        /// Gets the dimenions for the sapcer, glass.border, minimim sticking, and the total thickness
        /// </summary>
        /// <param name="type">String that describes the type of dimension to be returned. For "TotalThickness" the stored value is returned through this parameter.</param>
        /// <returns>Value of the dimension in question</returns>
        public double GetSGDimension(ref string type)
        {
            // Stays 0 when no row matches, when the query fails, or when the value does not parse.
            // The caller can tell these cases apart only through type: it is changed only when a
            // row was found.
            double result = 0;

            lock (m_oLocker)
            {
                try
                {
                    string strCmd = "SELECT SG_Dimension.DimensionValue FROM SG_Dimension " +
                    "WHERE (((SG_Dimension.Dimension)=@Dimension)) ";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Dimension", type));

                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                     
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);
                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                // For "TotalThickness" the result is a flag of 1, and the stored
                                // text of the first row is returned through type. If that value is
                                // not a string, the cast throws after result is set, so the caller
                                // gets 1 and type is left as "TotalThickness".
                                if (type.Equals("TotalThickness"))
                                {
                                    result = 1;
                                    object[] o = dsIn.Tables[0].Rows[0].ItemArray;
                                    type = (string)o[0]; ;
                                }
                                else
                                {
                                    // Every matching row is parsed in turn, so with duplicate
                                    // names the last row wins. Its text is left in type even when
                                    // parsing fails. For example, "0.125" gives 0.125 and type
                                    // "0.125", while "n/a" gives 0 and type "n/a".
                                    foreach (DataRow dr in dsIn.Tables[0].Rows)
                                    {
                                        object[] o = dr.ItemArray;
                                        type = o[0].ToString();
                                        // double.TryParse uses the current culture's decimal
                                        // separator, so stored values must match the running
                                        // locale.
                                        if (!double.TryParse(type, out result))
                                        {
                                            result = 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }

            return result;
        }

        /// <summary>
        /// Sets DimensionValue on every SG_Dimension row named type. Returns true only if
        /// ExecuteNonQuery reports at least one affected row. An unknown name (0 rows) and any
        /// exception both return false.
        /// </summary>
        public bool SetSGDimension(string type, double dimensionvalue)
        {
            lock (m_oLocker)
            {
                int result = 0;
                try
                {
                    string updateCmd = "UPDATE SG_Dimension " +
                        "SET DimensionValue = @DimensionValue " +
                        "WHERE Dimension = @Dimension";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, updateCmd, pplusConn))                   
                    {
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                        
                        {
                            // The same command serves as the adapter's UpdateCommand and is
                            // executed directly with ExecuteNonQuery, not through
                            // DataAdapter.Update. The object returned by BuildCommand is only
                            // disposed by the using below.
                            dbAdpt.UpdateCommand = cmd;
                            dbAdpt.UpdateCommand.CommandType = CommandType.Text;
                            // Parameters are added in placeholder order (@DimensionValue, then
                            // @Dimension), which providers that bind by position, such as OLE DB,
                            // need.
                            dbAdpt.UpdateCommand.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@DimensionValue", dimensionvalue));
                            dbAdpt.UpdateCommand.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Dimension", type));
                            using (DBFactory.BuildCommand(m_ProviderType, dbAdpt))                           
                            {
                                result = dbAdpt.UpdateCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
                catch
                { }

                // result keeps its initial 0 when the update throws, so any failure reads as
                // false.
                if (result > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Marked Obsolete with error set to true, so any call site fails to compile. The body
        /// exists only to satisfy the interface and returns false.
        /// </summary>
        [Obsolete("SaveSGConfiguration is no longer supported and will not save any changes.", true)]
        public bool SaveSGConfiguration(ref int iID, string sFamily, Image oImg, string sXMLData, float fHeight, float fWidth, float fDim1, float fDim2, string sDescription)
        {
            return false;
        }

        /// <summary>
        /// Also a compile-time error to call, and it returns a new empty list.
        /// </summary>
        [Obsolete("GetSGConfiguration is no longer supported and will return an empty list.", true)]
        public ArrayList GetSGConfiguration()
        {
            return new ArrayList();
        }

        /// <summary>
        /// Returns the DimensionValue text of the 'VisibleLayers' row in SG_Dimension. The name is
        /// a literal in the SQL, so no parameter is bound. If no row exists, Rows[0] throws into
        /// the catch and the method returns "".
        /// </summary>
        public string GetDefaultVisibleLayers()
        {
            string result = "";

            lock (m_oLocker)
            {
                try
                {
                    string strCmd = "SELECT * FROM SG_Dimension " +
                        "WHERE (((SG_Dimension.Dimension)='VisibleLayers')) ";
                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                        
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);

                            result = dsIn.Tables[0].Rows[0]["DimensionValue"].ToString();
                        }
                    }
                }
                catch
                { }
            }
            return result;
        }

        /// <summary>
        /// Used to get the unit display names shown in the dropdown of the measurement tool box.
        /// </summary>
        public ArrayList GetSGUnitTypes()
        {
            // Holds one DisplayName per SG_UnitType row. A non-string or null name is added as ""
            // so the count matches the rows.
            ArrayList list = new ArrayList();

            lock (m_oLocker)
            {
                try
                {
                    string strCmd = "SELECT * FROM SG_UnitType ";
                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                  
                    {
                        cmd.CommandType = CommandType.Text;
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                      
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);

                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsIn.Tables[0].Rows)
                                {
                                    string str = "";
                                    try { str = (string)dr["DisplayName"]; }
                                    catch { }
                                    list.Add(str);
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }
            return list;
        }

        /// <summary>
        /// Gets the units that are used in the measurement tool box.
        /// The format of the results are:
        /// Dimension : DimensionValue
        /// </summary>
        public Hashtable GetSGDisplayUnits()
        {
            // Starts as an empty table, so the caller gets an empty Hashtable, never null, when
            // nothing matches or the query fails.
            Hashtable ht = new Hashtable(0);

            lock (m_oLocker)
            {
                try
                {
                    // The LIKE pattern selects every dimension whose name ends in "DisplayUnit".
                    string strCmd = "SELECT * FROM SG_Dimension " +
                        "WHERE (((SG_Dimension.Dimension) like '%DisplayUnit')) ";

                    using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn))                    
                    {
                        cmd.CommandType = CommandType.Text;
                        using (DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd))                        
                        {
                            DataSet dsIn = new DataSet();
                            dbAdpt.Fill(dsIn);

                            if (dsIn.Tables[0].Rows.Count > 0)
                            {
                                ht = new Hashtable(dsIn.Tables[0].Rows.Count);
                                foreach (DataRow dr in dsIn.Tables[0].Rows)
                                {
                                    try
                                    {
                                        // The key and value come from column positions, not names:
                                        // ItemArray[1] is the key and ItemArray[2] is parsed as an
                                        // int. A duplicate key (Hashtable.Add throws) or a value
                                        // such as "2.5" skips just that row, while "2" is stored
                                        // as 2.
                                        ht.Add(dr.ItemArray[1].ToString(), int.Parse(dr.ItemArray[2].ToString()));
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }
            return ht;
        }
        #endregion

        #region DataBase Connection ADO.NET

        /// <summary>
        /// Gets a DataTable from the database for the given table name.
        /// </summary>
        /// <param name="sTableName">The table name.</param>
        /// <returns>a filled DataTable object, or null on failure</returns>
        public DataTable GetDataTable(string sTableName, out ArrayList oDataAdapter)
        {
            // The caller always gets a new list. On success it holds the one adapter whose
            // generated commands can push edits to the returned table back to the database. That
            // adapter and its command are not disposed here, because the caller keeps them. Unlike
            // the catalog queries, this method does not take m_oLocker.
            oDataAdapter = new ArrayList();
            try
            {
                // A table name cannot be bound as a parameter, so it is checked before being
                // concatenated into the SQL. For example, "SG_Glass" passes, while "SG_Glass;x" or
                // "dbo.SG_Glass" returns null with an empty adapter list.
                if (!IsPlainTableName(sTableName))
                    return null;
                string strCmd = "SELECT * FROM " + sTableName;
                DbCommand cmd = DBFactory.GetCommand(m_ProviderType, strCmd, pplusConn);
                cmd.CommandType = CommandType.Text;
                DbDataAdapter dbAdpt = DBFactory.GetDataAdapter(m_ProviderType, cmd);
                // The result of BuildCommand is not kept here.
                DBFactory.BuildCommand(m_ProviderType, dbAdpt);
                // The adapter is added before Fill, so if Fill throws the caller still gets the
                // adapter even though the method returns null.
                oDataAdapter.Add(dbAdpt);
                DataSet dsIn = new DataSet();
                dbAdpt.Fill(dsIn);

                return dsIn.Tables[0];
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Accepts only non-empty names made of letters, digits and underscores.
        /// char.IsLetterOrDigit also accepts non-ASCII letters and digits, so "Tábla1" passes,
        /// while spaces, dots, brackets and quotes fail. Null or empty returns false.
        /// </summary>
        private static bool IsPlainTableName(string sTableName)
        {
            if (string.IsNullOrEmpty(sTableName))
                return false;
            foreach (char c in sTableName)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }
        #endregion

        #region IAppDataAccess Members


        /// <summary>
        /// Always returns false without touching the database.
        /// </summary>
        public bool AddSGData(string AddTo, object EntryObj)
        {
            return false;
        }

        /// <summary>
        /// Always returns false, whatever the arguments.
        /// </summary>
        public bool RemoveSGData(string RemoveFrom, string EntryName)
        {
            return false;
        }

        /// <summary>
        /// GetSGEntries, GetSGData and GetSGPicture always return null, so callers must handle null
        /// from each of them.
        /// </summary>
        public object GetSGEntries(string EntryName)
        {
            return null;
        }

        public object GetSGData(string EntryName)
        {
            return null;
        }

        public Image GetSGPicture(string EntryName)
        {
            return null;
        }
        #endregion
    }
}
