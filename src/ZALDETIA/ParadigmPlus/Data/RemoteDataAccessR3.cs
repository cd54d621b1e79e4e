/*
 * Looks up dimension-based prices and dimension attribute values in SQL Server tables, and reads
 * window standards with a query chosen by schema version. The public LookupPricingDimBestFit and
 * LookupDimAttrBestFit overloads open a connection from GetSQLConnection and try an exact match,
 * then a greater-or-equal match. If neither finds a row, m_bNewDimPricingTable decides between a
 * single best-fit query and an older approach that runs three ordered queries and keeps the row
 * with the smallest combined width and height overshoot. Float overloads reject NaN and infinity
 * before any database work, and string overloads pass sizes on as text. Query text and parameter
 * types depend on m_eCurrentSchemaVersion.
 */
#region Using

using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ZALDETIA.CommonLibrary;

#endregion

namespace ZALDETIA.ParadigmPlus.Data {
	public partial class RemoteDataAccess : IAppDataAccess {

        #region Private Methods

        /// <summary>
        /// Picks the query form by schema version. Version 44 and later call the stored procedure
        /// GetAllWindowStandards with six parameters. Versions 19 to 43 build a text query that
        /// joins WindowStandards to their groups, keeps groups whose ProductConfigID matches or is
        /// null, and sorts by name. Earlier versions fall through to the overload that takes only
        /// WID and the connection.
        /// </summary>
        private ZALDETIAArrayList3 GetAllWindowStandards(int WID, int SeriesID, int ProductTypeID, int ShapeID,
        int BaseProductTypeID, int ProductConfigID, SqlConnection pplusConn)
        {
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_44)
            {
                List<SqlParameter> Parameters = new List<SqlParameter>();
                // The command text is the procedure name, and CommandType.StoredProcedure is
                // passed with it so the helper binds the parameter list by name.
                string CmdString = "GetAllWindowStandards";
                Parameters.Add(new SqlParameter("@WID", WID));
                Parameters.Add(new SqlParameter("@SeriesID", SeriesID));
                Parameters.Add(new SqlParameter("@ProductTypeID", ProductTypeID));
                Parameters.Add(new SqlParameter("@ShapeID", ShapeID));
                Parameters.Add(new SqlParameter("@BaseProductTypeID", BaseProductTypeID));
                Parameters.Add(new SqlParameter("@ProductConfigID", ProductConfigID));
                return GetAllWindowStandards(CmdString, Parameters, CommandType.StoredProcedure, pplusConn);
            }
            else if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_19)
            {
                // The integer IDs are written into the text with ToString, so this branch has no
                // parameters. The ProductConfigID OR IS NULL test lets groups that have no product
                // configuration match any configuration.
                string CmdString = "SELECT WindowStandards.* FROM WindowStandards WITH (NOLOCK) " +
                        "INNER JOIN WindowStandardGroups WITH (NOLOCK) on WindowStandardGroups.GroupID = WindowStandards.GroupID " +
                        "WHERE WindowStandards.WID = " + WID.ToString() +
                        " AND WindowStandardGroups.SeriesID = " + SeriesID.ToString() +
                        " AND WindowStandardGroups.ProductTypeID = " + ProductTypeID.ToString() +
                        " AND WindowStandardGroups.ShapeID = " + ShapeID.ToString() +
                        " AND WindowStandardGroups.BaseProductTypeID = " + BaseProductTypeID.ToString() +
                        " AND (WindowStandardGroups.ProductConfigID = " + ProductConfigID.ToString() +
                        " OR WindowStandardGroups.ProductConfigID IS NULL) ORDER BY WindowStandards.Name";
                // A null parameter list tells the helper to add no parameters, because the values
                // are already in the text.
                return GetAllWindowStandards(CmdString, null, CommandType.Text, pplusConn);
            }
            else
                return GetAllWindowStandards(WID, pplusConn);
        }

        /// <summary>
        /// Runs the given command on an already open connection and maps each row to a Standard, in
        /// the order the reader returns rows. The whole run holds m_sLocker, so calls that take the
        /// same lock are serialized. The result is a StandardList returned as ZALDETIAArrayList3,
        /// and it is empty when no row matches.
        /// </summary>
        private ZALDETIAArrayList3 GetAllWindowStandards(string CmdString, List<SqlParameter> Parameters, CommandType eCmdType, SqlConnection pplusConn)
        {
            lock (m_sLocker)
            {
                StandardList retList = new StandardList();
                using (SqlCommand objDbCmd = new SqlCommand(CmdString, pplusConn))
                {
                    objDbCmd.CommandType = eCmdType;


                    // The SqlParameter objects from the caller are added to this command as they
                    // are. A null list means the values are inlined in the command text.
                    if (Parameters != null)
                    {
                        foreach (SqlParameter spm in Parameters)
                        {
                            objDbCmd.Parameters.Add(spm);
                        }
                    }

                    using (SqlDataReader objReader = objDbCmd.ExecuteReader())
                    {
                        while (objReader.Read())
                        {
                            Standard s = new Standard();
                            // height and Width are read as double and narrowed to float. A DBNull
                            // leaves the Standard's own default in place.
                            if (objReader["height"] != System.DBNull.Value)
                            {
                                double d = (double)objReader["height"];
                                s.Height = (float)d;
                            }
                            if (objReader["Width"] != System.DBNull.Value)
                            {
                                double d = (double)objReader["Width"];
                                s.Width = (float)d;
                            }
                            if (objReader["StandardID"] != System.DBNull.Value) s.ID = (System.Guid)objReader["StandardID"];
                            if (objReader["Name"] != System.DBNull.Value) s.Name = (string)objReader["Name"];
                            // Every row starts with standardType NotSet and Visible true, before
                            // the optional columns below can change Visible.
                            s.standardType = StandardTypes.NotSet;
                            s.Visible = true;
                            // This read sits outside the try block below, so any exception from it
                            // reaches the caller and ends the read loop.
                            s.HashCode = Convert.ToInt32(objReader["HashValue"]);
                            // GroupID and VisibleInConfigurator are read inside the try. An
                            // exception from a missing column or an unexpected type is swallowed,
                            // so the row is still added.
                            try
                            {
                                if (objReader["GroupID"] != System.DBNull.Value) s.GroupID = (System.Guid)objReader["GroupID"];

                                if (objReader["VisibleInConfigurator"] != System.DBNull.Value)
                                {
                                    // Only the value 1 makes the standard visible. A 0 or any
                                    // other integer hides it, and DBNull keeps the default of
                                    // true.
                                    if ((int)objReader["VisibleInConfigurator"] == 1)
                                    {
                                        s.Visible = true;
                                    }
                                    else
                                    {
                                        s.Visible = false;
                                    }
                                }
                            }
                            catch
                            {
                                // On any failure the row falls back to visible. A GroupID assigned
                                // before the exception stays assigned.
                                s.Visible = true;
                            }
                            retList.Add(s);
                        }
                    }
                }
                return retList;
            }
        }

        /// <summary>
        /// Runs one query against dimpricing for a code and group. The width and height comparison
        /// operators come from DataAccessStatic.GetRoundTypeOperators for RoundType. Rows are
        /// sorted width then height, or height then width when ByHeight is set, and only the first
        /// row is read. When no row matches, the outputs stay at float.MaxValue, which makes this
        /// result lose in the caller's delta comparison.
        /// </summary>
        private void LookupPricingDimBestFitOldWayData<T>(SqlConnection pplusConn, string PriceCode, string PriceGroup, T Width, T Height, PricingReturnCodes RoundType, bool ByHeight, out float PriceValue, out float WidthValue, out float HeightValue)
        {
            // float.MaxValue marks that no row was found. The callers rely on it to push this
            // candidate's delta past every real one.
            PriceValue = float.MaxValue;
            WidthValue = float.MaxValue;
            HeightValue = float.MaxValue;
            string CmdString = "SELECT price, width, height FROM dimpricing WITH (NOLOCK) WHERE pricecode = @PriceCode AND groupid = @GroupID ";
            string WidthOper, HeightOper;
            DataAccessStatic.GetRoundTypeOperators(RoundType, out WidthOper, out HeightOper);
            // Only the operators are spliced into the text. The width and height values stay as
            // parameters.
            CmdString += "AND width " + WidthOper + " @Width AND height " + HeightOper + " @Height ";
            // The sort order decides which of the matching rows is read first, so the two ByHeight
            // settings can return different rows.
            CmdString += "ORDER BY " + (ByHeight ? "height,width" : "width,height");
            SqlCommand pproc = new SqlCommand(CmdString, pplusConn);
            pproc.CommandType = CommandType.Text;

            pproc.Parameters.Add("@PriceCode", SqlDbType.VarChar);
            pproc.Parameters.Add("@GroupID", SqlDbType.Int);
            pproc.Parameters.Add("@Width", SqlDbType.Float);
            pproc.Parameters.Add("@Height", SqlDbType.Float);
            // PriceCode must not be null, because Trim is called on it. A blank or all-whitespace
            // code is sent as DBNull, not as text.
            if (PriceCode.Trim().Length == 0)
            {
                pproc.Parameters["@PriceCode"].Value = DBNull.Value;
            }
            else
            {
                pproc.Parameters["@PriceCode"].Value = SafeString(PriceCode);
            }
            // PriceGroup is a string assigned to an Int parameter, so it must hold an integer for
            // the conversion to succeed at execution.
            pproc.Parameters["@GroupID"].Value = PriceGroup;
            // Width and Height are typed T, float or string, and go into Float parameters. A
            // string value is converted when the command runs.
            pproc.Parameters["@Width"].Value = Width;
            pproc.Parameters["@Height"].Value = Height;


            using (SqlDataReader objReader = pproc.ExecuteReader())
            {
                if (objReader.Read())
                {
                    // Columns are read by position: price, width, height. All three must be
                    // non-null floats in the database, because GetDouble is used.
                    PriceValue = (float)objReader.GetDouble(0);
                    WidthValue = Convert.ToSingle(objReader.GetDouble(1));
                    HeightValue = Convert.ToSingle(objReader.GetDouble(2));
                }
            }
        }

        /// <summary>
        /// Runs three queries: GreaterThan ordered by width, then BestFit ordered by width, then
        /// BestFit ordered by height. For each result it sums the overshoot (foundWidth − Width) +
        /// (foundHeight − Height) and returns the price with the smallest sum. Example for 30x40:
        /// results 32x44 (sum 6), 36x41 (sum 7) and 31x48 (sum 9), so the first BestFit price wins
        /// and ReturnCode becomes BestFit.
        /// </summary>
        private float? LookupPricingDimBestFitOldWay(SqlConnection pplusConn, string PriceCode, string PriceGroup, float Width, float Height, ref PricingReturnCodes ReturnCode, int priceBook)
        {
            float? retval = null;
            float PriceValueEQ, PriceValueHeight, PriceValueWidth;
            float WidthValueEQ, WidthValueHeight, WidthValueWidth;
            float HeightValueEQ, HeightValueHeight, HeightValueWidth;
            LookupPricingDimBestFitOldWayData(pplusConn, PriceCode, PriceGroup, Width, Height, PricingReturnCodes.GreaterThan, false, out PriceValueEQ, out WidthValueEQ, out HeightValueEQ);
            LookupPricingDimBestFitOldWayData(pplusConn, PriceCode, PriceGroup, Width, Height, PricingReturnCodes.BestFit, false, out PriceValueHeight, out WidthValueHeight, out HeightValueHeight);
            LookupPricingDimBestFitOldWayData(pplusConn, PriceCode, PriceGroup, Width, Height, PricingReturnCodes.BestFit, true, out PriceValueWidth, out WidthValueWidth, out HeightValueWidth);
            //take sum of deltas from width and height, find closest to 0
            float DWidthValueHeight = WidthValueHeight - Width + (HeightValueHeight - Height);
            // When a query found no row, its sizes are float.MaxValue, and the sum of two
            // near-MaxValue terms overflows to positive infinity.
            float DWidthValueWidth = WidthValueWidth - Width + (HeightValueWidth - Height);
            float DWidthValueEQ = WidthValueEQ - Width + (HeightValueEQ - Height);
            // Starting at float.MaxValue means an infinite delta is never less than the current
            // minimum. If all three queries miss, no branch below matches, the method returns null
            // and ReturnCode is left as it was.
            float DWidthValueMin = float.MaxValue;
            if (DWidthValueHeight < DWidthValueMin)
                DWidthValueMin = DWidthValueHeight;
            if (DWidthValueWidth < DWidthValueMin)
                DWidthValueMin = DWidthValueWidth;
            if (DWidthValueEQ < DWidthValueMin)
                DWidthValueMin = DWidthValueEQ;

            // Ties are resolved in this order: the width-ordered BestFit query first, then the
            // height-ordered BestFit query, then the GreaterThan query. Only the GreaterThan
            // result reports GreaterThan.
            if (DWidthValueMin == DWidthValueHeight)
            {
                retval = PriceValueHeight;
                ReturnCode = PricingReturnCodes.BestFit;
            }
            else if (DWidthValueMin == DWidthValueWidth)
            {
                retval = PriceValueWidth;
                ReturnCode = PricingReturnCodes.BestFit;
            }
            else if (DWidthValueMin == DWidthValueEQ)
            {
                retval = PriceValueEQ;
                ReturnCode = PricingReturnCodes.GreaterThan;
            }

            return retval;
        }

        /// <summary>
        /// Same three-query selection as the float overload. The queries receive the original
        /// strings, but the deltas use float.Parse in the current culture. Text that cannot be
        /// parsed throws FormatException after all three queries have already run.
        /// </summary>
        private float? LookupPricingDimBestFitOldWay(SqlConnection pplusConn, string PriceCode, string PriceGroup, string Width, string Height, ref PricingReturnCodes ReturnCode, int priceBook)
        {
            float? retval = null;
            float PriceValueEQ, PriceValueHeight, PriceValueWidth;
            float WidthValueEQ, WidthValueHeight, WidthValueWidth;
            float HeightValueEQ, HeightValueHeight, HeightValueWidth;
            LookupPricingDimBestFitOldWayData(pplusConn, PriceCode, PriceGroup, Width, Height, PricingReturnCodes.GreaterThan, false, out PriceValueEQ, out WidthValueEQ, out HeightValueEQ);
            LookupPricingDimBestFitOldWayData(pplusConn, PriceCode, PriceGroup, Width, Height, PricingReturnCodes.BestFit, false, out PriceValueHeight, out WidthValueHeight, out HeightValueHeight);
            LookupPricingDimBestFitOldWayData(pplusConn, PriceCode, PriceGroup, Width, Height, PricingReturnCodes.BestFit, true, out PriceValueWidth, out WidthValueWidth, out HeightValueWidth);
            //take sum of deltas from width and height, find closest to 0
            float DWidthValueHeight = WidthValueHeight - float.Parse(Width) + (HeightValueHeight - float.Parse(Height));
            float DWidthValueWidth = WidthValueWidth - float.Parse(Width) + (HeightValueWidth - float.Parse(Height));
            float DWidthValueEQ = WidthValueEQ - float.Parse(Width) + (HeightValueEQ - float.Parse(Height));
            float DWidthValueMin = float.MaxValue;
            if (DWidthValueHeight < DWidthValueMin)
                DWidthValueMin = DWidthValueHeight;
            if (DWidthValueWidth < DWidthValueMin)
                DWidthValueMin = DWidthValueWidth;
            if (DWidthValueEQ < DWidthValueMin)
                DWidthValueMin = DWidthValueEQ;

            if (DWidthValueMin == DWidthValueHeight)
            {
                retval = PriceValueHeight;
                ReturnCode = PricingReturnCodes.BestFit;
            }
            else if (DWidthValueMin == DWidthValueWidth)
            {
                retval = PriceValueWidth;
                ReturnCode = PricingReturnCodes.BestFit;
            }
            else if (DWidthValueMin == DWidthValueEQ)
            {
                retval = PriceValueEQ;
                ReturnCode = PricingReturnCodes.GreaterThan;
            }

            return retval;
        }

        /// <summary>
        /// Applies the same three-query, smallest-overshoot selection as the pricing lookup, but to
        /// dimattrpricing, and returns the attribute text. A query with no row yields String.Empty
        /// with float.MaxValue sizes, so that result cannot win. When every query misses, the
        /// method returns null and ReturnCode is unchanged.
        /// </summary>
        private string LookupDimAttrBestFitOldWay(SqlConnection pplusConn, string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode)
        {
            string retval = null;
            string AttrValueEQ, AttrValueHeight, AttrValueWidth;
            float WidthValueEQ, WidthValueHeight, WidthValueWidth;
            float HeightValueEQ, HeightValueHeight, HeightValueWidth;
            LookupDimAttrBestFitOldWayData<float>(pplusConn, Code, Group, Width, Height, PricingReturnCodes.GreaterThan, false, out AttrValueEQ, out WidthValueEQ, out HeightValueEQ);
            LookupDimAttrBestFitOldWayData<float>(pplusConn, Code, Group, Width, Height, PricingReturnCodes.BestFit, false, out AttrValueHeight, out WidthValueHeight, out HeightValueHeight);
            LookupDimAttrBestFitOldWayData<float>(pplusConn, Code, Group, Width, Height, PricingReturnCodes.BestFit, true, out AttrValueWidth, out WidthValueWidth, out HeightValueWidth);
            //take sum of deltas from width and height, find closest to 0
            float DWidthValueHeight = WidthValueHeight - Width + (HeightValueHeight - Height);
            float DWidthValueWidth = WidthValueWidth - Width + (HeightValueWidth - Height);
            float DWidthValueEQ = WidthValueEQ - Width + (HeightValueEQ - Height);
            float DWidthValueMin = float.MaxValue;
            if (DWidthValueHeight < DWidthValueMin)
                DWidthValueMin = DWidthValueHeight;
            if (DWidthValueWidth < DWidthValueMin)
                DWidthValueMin = DWidthValueWidth;
            if (DWidthValueEQ < DWidthValueMin)
                DWidthValueMin = DWidthValueEQ;

            if (DWidthValueMin == DWidthValueHeight)
            {
                retval = AttrValueHeight;
                ReturnCode = PricingReturnCodes.BestFit;
            }
            else if (DWidthValueMin == DWidthValueWidth)
            {
                retval = AttrValueWidth;
                ReturnCode = PricingReturnCodes.BestFit;
            }
            else if (DWidthValueMin == DWidthValueEQ)
            {
                retval = AttrValueEQ;
                ReturnCode = PricingReturnCodes.GreaterThan;
            }

            return retval;
        }

        /// <summary>
        /// String-size version of the attribute best fit. The request sizes are parsed with
        /// float.Parse in the current culture, both for every delta and again after the queries.
        /// </summary>
        private string LookupDimAttrBestFitOldWay(SqlConnection pplusConn, string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode)
        {
            string retval = null;

            string AttrValueEQ, AttrValueHeight, AttrValueWidth;
            float WidthValueEQ, WidthValueHeight, WidthValueWidth;
            float HeightValueEQ, HeightValueHeight, HeightValueWidth;
            LookupDimAttrBestFitOldWayData<string>(pplusConn, Code, Group, Width, Height, PricingReturnCodes.GreaterThan, false, out AttrValueEQ, out WidthValueEQ, out HeightValueEQ);
            LookupDimAttrBestFitOldWayData<string>(pplusConn, Code, Group, Width, Height, PricingReturnCodes.BestFit, false, out AttrValueHeight, out WidthValueHeight, out HeightValueHeight);
            LookupDimAttrBestFitOldWayData<string>(pplusConn, Code, Group, Width, Height, PricingReturnCodes.BestFit, true, out AttrValueWidth, out WidthValueWidth, out HeightValueWidth);
            //take sum of deltas from width and height, find closest to 0
            float DWidthValueHeight = WidthValueHeight - float.Parse(Width) + (HeightValueHeight - float.Parse(Height));
            float DWidthValueWidth = WidthValueWidth - float.Parse(Width) + (HeightValueWidth - float.Parse(Height));
            float DWidthValueEQ = WidthValueEQ - float.Parse(Width) + (HeightValueEQ - float.Parse(Height));
            float DWidthValueMin = float.MaxValue;
            if (DWidthValueHeight < DWidthValueMin)
                DWidthValueMin = DWidthValueHeight;
            if (DWidthValueWidth < DWidthValueMin)
                DWidthValueMin = DWidthValueWidth;
            if (DWidthValueEQ < DWidthValueMin)
                DWidthValueMin = DWidthValueEQ;

            if (DWidthValueMin == DWidthValueHeight)
            {
                retval = AttrValueHeight;
                ReturnCode = PricingReturnCodes.BestFit;
            }
            else if (DWidthValueMin == DWidthValueWidth)
            {
                retval = AttrValueWidth;
                ReturnCode = PricingReturnCodes.BestFit;
            }
            else if (DWidthValueMin == DWidthValueEQ)
            {
                retval = AttrValueEQ;
                ReturnCode = PricingReturnCodes.GreaterThan;
            }

            return retval;
        }

        /// <summary>
        /// Reads the first dimattrpricing row for a code and group within the width and height
        /// bounds set by the RoundType operators. Rows are sorted by Width or by Height first,
        /// depending on ByHeight. When no row matches, AttrValue stays String.Empty and both sizes
        /// stay float.MaxValue, the sentinels the callers compare against.
        /// </summary>
        private void LookupDimAttrBestFitOldWayData<T>(SqlConnection pplusConn, string Code, string Group, T Width, T Height, PricingReturnCodes RoundType, bool ByHeight, out string AttrValue, out float WidthValue, out float HeightValue)
        {
            AttrValue = String.Empty;
            WidthValue = float.MaxValue;
            HeightValue = float.MaxValue;
            string CmdString = "SELECT AttrValue, Width, Height FROM dimattrpricing WITH (NOLOCK) ";
            CmdString += "WHERE code = @Code AND groupid = @GroupID ";
            string WidthOper, HeightOper;
            DataAccessStatic.GetRoundTypeOperators(RoundType, out WidthOper, out HeightOper);
            CmdString += "AND width " + WidthOper + " @Width AND height " + HeightOper + " @Height";
            CmdString += " ORDER BY " + (ByHeight ? "Height,Width" : "Width,Height");
            SqlCommand pproc = new SqlCommand(CmdString, pplusConn);
            pproc.CommandType = CommandType.Text;
            // From schema version 102 the code is sent as NVarChar, and before that as VarChar.
            pproc.Parameters.Add("@Code", m_eCurrentSchemaVersion >= DBSchemaVersions.Version_102 ?
              SqlDbType.NVarChar : SqlDbType.VarChar).Value = Code;
            pproc.Parameters.AddWithValue("@GroupID", Group);
            // Width and Height are sent as text, float sizes in the invariant culture, and the
            // server converts that text for the comparison.
            pproc.Parameters.AddWithValue("@Width", Width is float ? Convert.ToSingle(Width).ToString(CultureInfo.InvariantCulture) : Width.ToString());
            // Height is checked against its own runtime type, so each size is formatted
            // independently.
            pproc.Parameters.AddWithValue("@Height", Height is float ? Convert.ToSingle(Height).ToString(CultureInfo.InvariantCulture) : Height.ToString());
            using (SqlDataReader objReader = pproc.ExecuteReader())
            {
                if (objReader.Read())
                {
                    // GetString requires a non-null AttrValue in the matched row. The sizes must
                    // likewise be non-null floats.
                    AttrValue = objReader.GetString(0);
                    WidthValue = Convert.ToSingle(objReader.GetDouble(1));
                    HeightValue = Convert.ToSingle(objReader.GetDouble(2));
                }
            }
        }
        #endregion

        #region IDataAccess Members

        #region Pricing

        /// <summary>
        /// Float sizes that are NaN or infinite return 999999 with NotFound and never open a
        /// connection. Otherwise the lookups run in order: exact match, then greater-or-equal, then
        /// one best-fit strategy. Each step runs only while no price has been found, and the first
        /// non-null price is returned.
        /// </summary>
        public float LookupPricingDimBestFit(string PriceCode, string PriceGroup, float Width, float Height, ref PricingReturnCodes ReturnCode, int priceBook, String bizSegment)
        {
            if (float.IsNaN(Width) || float.IsNaN(Height) || float.IsInfinity(Width) || float.IsInfinity(Height))
            {
                ReturnCode = PricingReturnCodes.NotFound;
                return 999999.0f;
            }

            using (SqlConnection pplusConn = this.GetSQLConnection())
            {
                // ReturnCode is reset before the lookups, so a value passed in by the caller never
                // survives.
                ReturnCode = PricingReturnCodes.NotFound;
                // Success is judged by whether a price value came back, not by ReturnCode.
                float? retQuery = LookupPricingDimSingle<float>(pplusConn, PriceCode, PriceGroup, Width, Height, PricingReturnCodes.ExactMatch, priceBook, bizSegment, false, ref ReturnCode);
                if (!retQuery.HasValue)
                    retQuery = LookupPricingDimSingle<float>(pplusConn, PriceCode, PriceGroup, Width, Height, PricingReturnCodes.GreaterThanEq, priceBook, bizSegment, false, ref ReturnCode);
                if (!retQuery.HasValue)
                {
                    // The new table is searched by the total size, for example 30 + 40 = 70. The
                    // older table uses the three-query overshoot selection, which does not take
                    // bizSegment.
                    if (this.m_bNewDimPricingTable)
                        retQuery = LookupPricingDimBestFitMatch(pplusConn, PriceCode, PriceGroup, Width, Height, Width + Height, priceBook, bizSegment, ref ReturnCode);
                    else
                        retQuery = LookupPricingDimBestFitOldWay(pplusConn, PriceCode, PriceGroup, Width, Height, ref ReturnCode, priceBook);
                }

                // 999999 stands for no price. Callers should read ReturnCode to tell a real price
                // from this value.
                return retQuery == null ? 999999.0f : retQuery.Value;
            }
        }

        /// <summary>
        /// Uses an empty business segment.
        /// </summary>
        public float LookupPricingDimBestFit(string PriceCode, string PriceGroup, float Width, float Height, ref PricingReturnCodes ReturnCode, int priceBook)
        {
            return LookupPricingDimBestFit(PriceCode, PriceGroup, Width, Height, ref ReturnCode, priceBook, string.Empty);
        }

        /// <summary>
        /// Uses price book 0 and, through the next overload, an empty business segment.
        /// </summary>
        public float LookupPricingDimBestFit(string PriceCode, string PriceGroup, float Width, float Height, ref PricingReturnCodes ReturnCode)
        {
            return LookupPricingDimBestFit(PriceCode, PriceGroup, Width, Height, ref ReturnCode, 0);
        }

        /// <summary>
        /// String sizes skip the NaN and infinity check and go to the lookups as text. They are
        /// parsed with double.Parse only if the new-table best-fit branch is reached.
        /// </summary>
        public float LookupPricingDimBestFit(string PriceCode, string PriceGroup, string Width, string Height, ref PricingReturnCodes ReturnCode, int priceBook, string bizSegment)
        {
            using (SqlConnection pplusConn = this.GetSQLConnection())
            {
                ReturnCode = PricingReturnCodes.NotFound;
                float? retQuery = LookupPricingDimSingle<string>(pplusConn, PriceCode, PriceGroup, Width, Height, PricingReturnCodes.ExactMatch, priceBook, bizSegment, false, ref ReturnCode);
                if (!retQuery.HasValue)
                    retQuery = LookupPricingDimSingle<string>(pplusConn, PriceCode, PriceGroup, Width, Height, PricingReturnCodes.GreaterThanEq, priceBook, bizSegment, false, ref ReturnCode);
                if (!retQuery.HasValue)
                {
                    if (this.m_bNewDimPricingTable)
                        retQuery = LookupPricingDimBestFitMatch(pplusConn, PriceCode, PriceGroup, Width,Height, (double.Parse(Width) + double.Parse(Height)), priceBook, bizSegment, ref ReturnCode);
                    else
                        retQuery = LookupPricingDimBestFitOldWay(pplusConn, PriceCode, PriceGroup, Width, Height, ref ReturnCode, priceBook);
                }

                return retQuery == null ? 999999.0f : retQuery.Value;
            }
        }

        /// <summary>
        /// Uses an empty business segment.
        /// </summary>
        public float LookupPricingDimBestFit(string PriceCode, string PriceGroup, string Width, string Height, ref PricingReturnCodes ReturnCode, int priceBook)
        {
            return LookupPricingDimBestFit(PriceCode, PriceGroup, Width, Height, ref ReturnCode, priceBook, string.Empty);
        }

        /// <summary>
        /// Uses price book 0 and an empty business segment.
        /// </summary>
        public float LookupPricingDimBestFit(string PriceCode, string PriceGroup, string Width, string Height, ref PricingReturnCodes ReturnCode)
        {
            return LookupPricingDimBestFit(PriceCode, PriceGroup, Width, Height, ref ReturnCode, 0);
        }

        #endregion

        #region Dimattr


        /// <summary>
        /// Finds the single dimattrpricing row with width, height and the stored total at least as
        /// large as requested, and keeps the smallest total. Results are cached in
        /// m_oDimAttrBestFitCache per key, misses included. A cached non-null value sets ReturnCode
        /// to BestFit without a query, and a cached null leaves ReturnCode unchanged.
        /// </summary>
        private string LookupDimAttrBestFitMatch<T>(SqlConnection pplusConn, string Code, string Group, T Width, T Height, double TotalDimensions, string bizSegment, ref PricingReturnCodes ReturnCode)
        {
            string retValue = null;

            // The key joins the inputs with " | ". For example, code A, group 5, sizes 30 and 40,
            // total 70 and an empty segment give "A | 5 | 30 | 40 | 70 | ". The sizes and total
            // use default ToString, so equal values written differently, such as "30" and "30.0",
            // get separate entries.
            string sKey = Code + " | " + Group + " | " + Width.ToString() + " | " + Height.ToString() + " | " + TotalDimensions + " | " + bizSegment;

            if (m_oDimAttrBestFitCache.ContainsKey(sKey))
            {
                retValue = m_oDimAttrBestFitCache[sKey];
                if (retValue != null)
                {
                    ReturnCode = PricingReturnCodes.BestFit;
                }
            }
            else
            {
                SqlCommand pproc = new SqlCommand();
                string CmdString = "SELECT TOP 1 AttrValue FROM dimattrpricing WITH (NOLOCK) ";
                // From schema version 27 the query joins productgroups, so that the quote-date
                // window of the row's product group can filter and order the results.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_27)
                {
                    CmdString += "LEFT OUTER JOIN productgroups pg WITH (NOLOCK) ON pg.id = ProdGroupID ";
                }
                CmdString += "WHERE code = @Code AND groupid = @GroupID";

                pproc.Parameters.Add("@Code", m_eCurrentSchemaVersion >= DBSchemaVersions.Version_102 ?
                  SqlDbType.NVarChar : SqlDbType.VarChar).Value = Code;
                pproc.Parameters.AddWithValue("@GroupID", Group);
                // Only Width's type is checked, and the result is used for both sizes. Float sizes
                // are formatted in the invariant culture, and string sizes are passed unchanged.
                bool boolisFloat = Width is float;
                string widthText = boolisFloat ? Convert.ToSingle(Width).ToString(CultureInfo.InvariantCulture) : Width.ToString();
                string heightText = boolisFloat ? Convert.ToSingle(Height).ToString(CultureInfo.InvariantCulture) : Height.ToString();
                // The total is written into the text in the invariant culture, so 70.5 appears as
                // 70.5 whatever the thread's culture.
                CmdString += " AND width >= @Width AND height >= @Height AND TotalWidthAndHeight >= " + TotalDimensions.ToString(CultureInfo.InvariantCulture);
                pproc.Parameters.AddWithValue("@Width", widthText);
                pproc.Parameters.AddWithValue("@Height", heightText);
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_27)
                {
                    // A row matches when its segment equals the one requested or is empty or null.
                    // A null bizSegment is sent as an empty string.
                    CmdString += " and (BizSegment = @BizSegment or BizSegment = '' or BizSegment is null)";
                    pproc.Parameters.AddWithValue("@BizSegment", bizSegment ?? string.Empty);
                    // Rows must already be effective, and their product group must be inside its
                    // start and stop quote dates, at EffectiveOrCurrentDate. A null date on either
                    // side does not restrict.
                    CmdString += " and (EffectiveDate <= @EffectiveDate or EffectiveDate is null) and (pg.StartQuoteDate <= @EffectiveDate or pg.StartQuoteDate is null) and (pg.StopQuoteDate >= @EffectiveDate or pg.StopQuoteDate is null) ";
                    // TOP 1 takes the smallest qualifying total. Ties go to the latest product
                    // group start date, then the latest effective date.
                    CmdString += " order by TotalWidthAndHeight ASC, pg.StartQuoteDate DESC, EffectiveDate DESC";
                    pproc.Parameters.Add(new SqlParameter("@EffectiveDate", this.EffectiveOrCurrentDate));
                }
                else if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_2)
                {
                    CmdString += " and (EffectiveDate <= @EffectiveDate or EffectiveDate is null) ";
                    CmdString += " order by TotalWidthAndHeight ASC, EffectiveDate DESC";
                    pproc.Parameters.Add(new SqlParameter("@EffectiveDate", this.EffectiveOrCurrentDate));
                }
                else
                    CmdString += " order by TotalWidthAndHeight ASC";
                // The text, connection and type are set only after the text is complete, because
                // the branches above append to CmdString.
                pproc.CommandText = CmdString;
                pproc.Connection = pplusConn;
                pproc.CommandType = CommandType.Text;
                using (SqlDataReader objReader = pproc.ExecuteReader())
                {
                    if (objReader.Read())
                    {
                        // Only the first row is read. A DBNull AttrValue would make GetString
                        // throw before anything is cached.
                        retValue = objReader.GetString(0);
                        ReturnCode = PricingReturnCodes.BestFit;
                    }
                }
                // A null result is cached as well, so a repeated miss with the same key skips the
                // database.
                m_oDimAttrBestFitCache.Add(sKey, retValue);
            }
            return retValue;
        }

        /// <summary>
        /// Lookup dim attr and return a value
        /// </summary>
        public string LookupDimAttrBestFit(string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode, String bizSegment)
        {
            // NaN or infinite sizes return an empty string with NotFound before a connection is
            // opened.
            if (float.IsNaN(Width) || float.IsNaN(Height) || float.IsInfinity(Width) || float.IsInfinity(Height))
            {
                ReturnCode = PricingReturnCodes.NotFound;
                 return string.Empty;
            }
            using (SqlConnection pplusConn = this.GetSQLConnection())
            {
                ReturnCode = PricingReturnCodes.NotFound;
                Boolean retBool = false;
                // Unlike the pricing lookup, each step is judged by ReturnCode and not by a null
                // result, so a found empty attribute still ends the search.
                string retQuery = LookupDimAttrSingle<float>(pplusConn, Code, Group, Width, Height, PricingReturnCodes.ExactMatch, bizSegment, false, ref ReturnCode, false, ref retBool);
                if (ReturnCode == PricingReturnCodes.NotFound)
                    retQuery = LookupDimAttrSingle<float>(pplusConn, Code, Group, Width, Height, PricingReturnCodes.GreaterThanEq, bizSegment, false, ref ReturnCode, false, ref retBool);
                if (ReturnCode == PricingReturnCodes.NotFound)
                {
                    // The new table uses the cached best-fit query with total Width + Height. The
                    // older table uses the three-query overshoot selection, which ignores
                    // bizSegment.
                    if (this.m_bNewDimPricingTable)
                        retQuery = LookupDimAttrBestFitMatch(pplusConn, Code, Group, Width, Height, Width + Height, bizSegment, ref ReturnCode);
                    else
                        retQuery = LookupDimAttrBestFitOldWay(pplusConn, Code, Group, Width, Height, ref ReturnCode);
                }
                // A null result becomes an empty string, so callers cannot tell a miss from an
                // empty attribute without ReturnCode.
                return retQuery ?? string.Empty;
            }
        }

        /// <summary>
        /// Uses an empty business segment.
        /// </summary>
        public string LookupDimAttrBestFit(string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode)
        {
            return LookupDimAttrBestFit(Code, Group, Width, Height, ref ReturnCode, string.Empty);
        }

        /// <summary>
        /// String sizes go to the lookups unchecked. Only the new-table branch parses them, with
        /// double.Parse in the current culture, to build the total.
        /// </summary>
        public string LookupDimAttrBestFit(string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode, String bizSegment)
        {
            using (SqlConnection pplusConn = this.GetSQLConnection())
            {
                ReturnCode = PricingReturnCodes.NotFound;
                Boolean retBool = false;
                string retQuery = LookupDimAttrSingle<string>(pplusConn, Code, Group, Width, Height, PricingReturnCodes.ExactMatch, bizSegment, false, ref ReturnCode, false, ref retBool);
                if (ReturnCode == PricingReturnCodes.NotFound)
                    retQuery = LookupDimAttrSingle<string>(pplusConn, Code, Group, Width, Height, PricingReturnCodes.GreaterThanEq, bizSegment, false, ref ReturnCode, false, ref retBool);
                if (ReturnCode == PricingReturnCodes.NotFound)
                {
                    if (this.m_bNewDimPricingTable)
                        retQuery = LookupDimAttrBestFitMatch(pplusConn, Code, Group, Width, Height, (double.Parse(Width) + double.Parse(Height)), bizSegment, ref ReturnCode);
                    else
                        retQuery = LookupDimAttrBestFitOldWay(pplusConn, Code, Group, Width, Height, ref ReturnCode);
                }
                return retQuery ?? string.Empty;
            }
        }

        /// <summary>
        /// Uses an empty business segment.
        /// </summary>
        public string LookupDimAttrBestFit(string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode)
        {
            return LookupDimAttrBestFit(Code, Group, Width, Height, ref ReturnCode, string.Empty);
        }

        /// <summary>
        /// Lookup the wordking of dim attr
        /// </summary>
        public string LookupDimAttr(string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, String bizSegment, bool CheckForLimitation, ref Boolean IsLimitation)
        {
            // Delegates with translation turned off.
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, roundFirst, bizSegment, CheckForLimitation, ref IsLimitation, false);
        }

        /// <summary>
        /// Holds m_sLocker for the whole lookup, including opening the connection and any
        /// translation. DataAccessStatic.DetermineRoundingOrderOfPrecedence turns roundFirst into
        /// an ordered list of match kinds and says whether width and height are included. The first
        /// kind whose lookup sets ReturnCode to something other than NotFound ends the loop. If
        /// none does, an empty string is returned.
        /// </summary>
        public string LookupDimAttr(string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, String bizSegment, bool CheckForLimitation, ref Boolean IsLimitation, bool IsMessageNeedToTranslate)
        {
            lock (m_sLocker)
            {
                ReturnCode = PricingReturnCodes.NotFound;
                bool bIncludeWidthAndHeight;
                System.Guid lidGUID = System.Guid.Empty;
                PricingReturnCodes[] EvaluationOrder;
                // The evaluation order and the include flag both come from roundFirst and are
                // passed unchanged to every LookupDimAttrSingle call.
                DataAccessStatic.DetermineRoundingOrderOfPrecedence(roundFirst, out EvaluationOrder, out bIncludeWidthAndHeight);
                string strRetVal = null;
                using (SqlConnection pplusConn = this.GetSQLConnection())
                {
                    foreach (PricingReturnCodes eReturnCode in EvaluationOrder)
                    {
                        // lidGUID is filled by the lookup through ref and starts as Guid.Empty.
                        // IsLimitation is also passed through by ref.
                        strRetVal = LookupDimAttrSingle(pplusConn, Code, Group, Width, Height, eReturnCode, bizSegment, bIncludeWidthAndHeight, ref ReturnCode, CheckForLimitation, ref IsLimitation, ref lidGUID);
                        if (ReturnCode != PricingReturnCodes.NotFound)
                        {
                            // Translation uses the GUID of the row that was found, as a string key
                            // into the Variables translation table for the AttrValue field.
                            if( IsMessageNeedToTranslate )
                            strRetVal = TranslateMessage(strRetVal, lidGUID.ToString(), TranslationTables.Variables, "AttrValue");
                            break;
                        }
                    }
                }
                // A miss, or a found null, becomes an empty string.
                return strRetVal ?? string.Empty;
            }
        }

        public string LookupDimAttr(string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, String bizSegment)
        {
            // The limitation check is off, and the flag value returned through dummy is discarded.
            bool dummy = false;
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, roundFirst, bizSegment,false, ref dummy);
        }

        public string LookupDimAttr(string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, String bizSegment, bool IsMessageNeedToTranslate)
        {
            bool dummy = false;
            // Passes translation through with the limitation check off.
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, roundFirst, bizSegment, false, ref dummy, IsMessageNeedToTranslate);
        }

        /// <summary>
        /// Looups dim attr
        /// </summary>
        public string LookupDimAttr(string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst)
        {
            // Uses an empty business segment.
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, roundFirst, string.Empty);
        }

        public string LookupDimAttr(string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode)
        {
            // Uses RoundFirst.Increment, which sets the order in which match kinds are tried.
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, RoundFirst.Increment);
        }

        public string LookupDimAttr(string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, String bizSegment)
        {
            // Delegates with translation turned off.
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, roundFirst, bizSegment, false);
        }

        public string LookupDimAttr(string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, String bizSegment, bool IsMessageNeedToTranslate)
        {
            // NaN or infinite sizes return an empty string with NotFound before they are formatted
            // or queried.
            if (float.IsNaN(Width) || float.IsNaN(Height) || float.IsInfinity(Width) || float.IsInfinity(Height))
            {
                ReturnCode = PricingReturnCodes.NotFound;
                return string.Empty;
            }

            // Sizes are formatted in the invariant culture, so 30.5f becomes "30.5" before the
            // string overload runs.
            return LookupDimAttr(Code, Group, Width.ToString(CultureInfo.InvariantCulture), Height.ToString(CultureInfo.InvariantCulture), ref ReturnCode, roundFirst, bizSegment, IsMessageNeedToTranslate);
        }

        public string LookupDimAttr(string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst)
        {
            // Uses an empty business segment.
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, roundFirst, string.Empty);
        }

        public string LookupDimAttr(string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode)
        {
            // Uses RoundFirst.Increment.
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, RoundFirst.Increment);
        }
        #endregion

        #region Limitation Table

        /// <summary>
        /// Delegates with a trailing false argument. ReturnCode is taken by value here, so nothing
        /// set downstream reaches this method's caller.
        /// </summary>
        public string LookupLimitationDimAttr(string TableName, string GroupID, float Width, float Height, PricingReturnCodes ReturnCode, RoundFirst roundFirst)
        {
            return LookupLimitationDimAttr(TableName, GroupID, Width, Height, ReturnCode, roundFirst, false);
        }

        #endregion
        #endregion

    }

}
