/*
 * Resolves dimension-based prices, dimension-based attribute values and attribute-to-attribute
 * lookups, using either the pricing database or a RaptorDB store. The public LookupPricingDim and
 * LookupDimAttr overloads fill in defaults and reject non-finite sizes. They then hand off to a
 * Shared method that runs under m_oLocker, gets an ordered list of rounding modes from
 * DataAccessStatic, and calls a Single method once per mode until a row is found. Each Single
 * method builds SQL text whose filters and ordering depend on the provider type and
 * m_eCurrentSchemaVersion, runs it on pplusConn and reads only the first row. Dimension-attribute
 * results are memoized in m_oDimAttrSingleCache and m_oDimAttrSingleIDCache unless a limitation
 * check is requested, while the attribute lookups go through DataAccessStatic.RunCachedLookup with
 * m_oCache.
 */
using ZALDETIA.CommonLibrary;
using RaptorDB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Text.RegularExpressions;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess : IAppDataAccess
    {
        #region IAppDataAccess LookupDimAttr implementation

        #region LookupDimAttr
        /// <summary>
        /// Takes sizes as text and appends an empty string as the final argument, keeping the
        /// caller's rounding preference.
        /// </summary>
        public string LookupDimAttr(string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst)
        {
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, roundFirst, String.Empty);
        }

        /// <summary>
        /// Defaults the rounding preference to RoundFirst.Width for callers that pass sizes as
        /// text.
        /// </summary>
        public string LookupDimAttr(string Code, string Group, string Width, string Height, ref PricingReturnCodes ReturnCode)
        {
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, RoundFirst.Width);
        }

        /// <summary>
        /// Float sizes with a segment but no translation flag; translation is switched off.
        /// </summary>
        public string LookupDimAttr(string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, string bizSegment)
        {
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, roundFirst, bizSegment, false);
        }

        /// <summary>
        /// NaN or infinite dimensions short-circuit with an empty string and
        /// NotFoundWithAnyRounding, so no query runs. Otherwise the shared lookup runs without the
        /// limitation check, so its results can be read from and written to the per-instance
        /// attribute cache.
        /// </summary>
        public string LookupDimAttr(string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, string bizSegment, bool IsMessageNeedToTranslate)
        {
            if (float.IsNaN(Width) || float.IsNaN(Height) || float.IsInfinity(Width) || float.IsInfinity(Height))
            {
                ReturnCode = PricingReturnCodes.NotFoundWithAnyRounding;
                return string.Empty;
            }
            else
            {
                // The shared signature requires this flag, but it is discarded: with
                // CheckForLimitation false the single lookup never sets it.
                Boolean IsLimitation = false;
                return this.LookupDimAttrShared<float>(Code, Group, Width, Height, out ReturnCode, roundFirst, bizSegment, false, ref IsLimitation, IsMessageNeedToTranslate);
            }
        }

        /// <summary>
        /// Float sizes with no segment; an empty segment string is passed on.
        /// </summary>
        public string LookupDimAttr(string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst)
        {
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, roundFirst, string.Empty);
        }

        /// <summary>
        /// Float sizes with rounding defaulted to RoundFirst.Width.
        /// </summary>
        public string LookupDimAttr(string Code, string Group, float Width, float Height, ref PricingReturnCodes ReturnCode)
        {
            return LookupDimAttr(Code, Group, Width, Height, ref ReturnCode, RoundFirst.Width);
        }

        /// <summary>
        /// Defaults translation off.
        /// </summary>
        public string LookupLimitationDimAttr(string TableName, string GroupID, float Width, float Height, PricingReturnCodes ReturnCode, RoundFirst roundFirst)
        {
            return LookupLimitationDimAttr(TableName, GroupID, Width, Height, ReturnCode, roundFirst, false);
        }

        /// <summary>
        /// Returns text only for rows whose fldDesc is exactly Limitation; any other match, a miss
        /// or a non-finite size yields an empty string. ReturnCode is received by value and copied
        /// into a local, so the rounding outcome never reaches the caller.
        /// </summary>
        public string LookupLimitationDimAttr(string TableName, string GroupID, float Width, float Height, PricingReturnCodes ReturnCode, RoundFirst roundFirst, bool IsMessageNeedToTranslate)
        {
            if (float.IsNaN(Width) || float.IsNaN(Height) || float.IsInfinity(Width) || float.IsInfinity(Height))
            {
                return String.Empty;
            }
            else
            {
                Boolean IsLimitation = false;
                String LimitationValue = String.Empty;
                String Result = String.Empty;
                StringBuilder strBuilder = new StringBuilder();
                PricingReturnCodes returnCode = ReturnCode;
                // CheckForLimitation true makes the single lookup skip the attribute cache
                // entirely, neither reading nor writing it, and also select fldDesc, which sets
                // IsLimitation. This call leaves the DimAttrPricing translation in the shared
                // method switched off.
                Result = this.LookupDimAttrShared<float>(TableName, GroupID, Width, Height, out returnCode, roundFirst, String.Empty, true, ref IsLimitation);
                if (Result.Length > 0)
                {
                    char[] chars = Result.ToCharArray();
                    // Removes every bracketed token, brackets included, and keeps the text between
                    // them; for example "[W]12.5[W] max" leaves "12.5 max". Brackets do not nest:
                    // a second '[' inside a token is dropped, and the first ']' ends the token.
                    Boolean bEaseChar = false; //Parse Tokenized String like [-Width-11]adfadf[-Height-11]
                    foreach (char ch in chars)
                    {
                        if (ch == '[')
                            bEaseChar = true;
                        else
                            if (ch == ']')
                                bEaseChar = false;
                            else
                                if (!bEaseChar)
                                    strBuilder.Append(ch);
                    }

                    // Non-limitation rows fall through to the empty LimitationValue at the end,
                    // even though a row was found.
                    if (IsLimitation)
                    {
                        // Translation happens only when it is requested and stripping left some
                        // text; otherwise the stripped text is returned as is.
                        if (!String.IsNullOrEmpty(strBuilder.ToString()) && IsMessageNeedToTranslate)
                        {
                            // Messages containing "No valid" are translated whole, markers
                            // included, under the negated group key, so GroupID "12" becomes
                            // "-12". int.Parse throws if GroupID is not an integer string.
                            if (Result.IndexOf("No valid") > -1)
                                return DataAccessStatic.Translate(Result, TranslationTables.LimitationAttrValue, (-int.Parse(GroupID)).ToString(), "AttrValue", m_bEnableTranslator, m_oTranslator);
                            else
                            {
                                // Other messages are translated with the markers stripped. If the
                                // translator returns identical text, no substitution is done and
                                // the stripped text is returned below.
                                string tmpResult = DataAccessStatic.Translate(strBuilder.ToString(), TranslationTables.LimitationAttrValue, GroupID, "AttrValue", m_bEnableTranslator, m_oTranslator);
                                if (tmpResult != strBuilder.ToString())
                                {
                                    // The lookbehind and lookahead capture each marker's inner
                                    // text without its brackets, so "[W]12.5[W] max" yields the
                                    // matches "W" and "W".
                                    MatchCollection mc = Regex.Matches(Result, @"(?<=\[)[^]]*(?=\])");
                                    string preValue = string.Empty;
                                    foreach (Match item in mc)
                                    {
                                        // A match is processed only when it differs from the
                                        // immediately preceding one, so each opening and closing
                                        // marker pair is handled once when pairs appear in
                                        // sequence.
                                        if (preValue != item.Value)
                                        {
                                            preValue = item.Value;

                                            string marchStr = "[" + item.Value + "]";
                                            // The number sits between the first occurrence of the
                                            // marker and the next identical marker. In the
                                            // example, startIndex points just after the first
                                            // "[W]", endIndex at the second, and the substring is
                                            // "12.5". A missing closing marker makes endIndex -1
                                            // and Substring throw; non-numeric text makes
                                            // float.Parse throw.
                                            int startIndex = Result.IndexOf(marchStr, 0) + marchStr.Length;
                                            int endIndex = Result.IndexOf(marchStr, startIndex);
                                            // Parsing uses the invariant culture, but
                                            // decValue.ToString() below formats with the current
                                            // culture, so under a comma-decimal culture 12.5 is
                                            // written back as "12,5".
                                            float decValue = float.Parse(Result.Substring(startIndex, endIndex - startIndex), System.Globalization.CultureInfo.InvariantCulture);

                                            // Every "[W]" placeholder in the translated text is
                                            // replaced by the number; if the translation contains
                                            // no placeholder, the text is left unchanged.
                                            tmpResult = tmpResult.Replace(marchStr, decValue.ToString());
                                        }
                                    }
                                    return tmpResult;
                                }
                            }
                        }
                        return strBuilder.ToString();
                    }
                }
                return LimitationValue;
            }
        }
        #endregion

        #region LookupPricingDim
        /// <summary>
        /// With T as string, the single query always writes the sizes into the SQL as literals
        /// after parsing them. Overloads that omit arguments default priceBook to 0, rounding to
        /// RoundFirst.Width and the segment to an empty string.
        /// </summary>
        public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, int priceBook, string bizSegment)
        {
            return this.LookupPricingDimShared<string>(PriceCode, PriceGroup, Width, Height, out ReturnCode, roundFirst, priceBook, bizSegment);
        }

        public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, int priceBook)
        {
            // Adds an empty segment.
            return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, roundFirst, priceBook, string.Empty);
        }

        public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst)
        {
            // Adds price book 0, which matches only rows with no book or book 0.
            return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, roundFirst, 0);
        }

        public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height, ref PricingReturnCodes ReturnCode, int priceBook, string bizSegment)
        {
            // Defaults rounding to RoundFirst.Width.
            return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, RoundFirst.Width, priceBook, bizSegment);
        }

        public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height, ref PricingReturnCodes ReturnCode, int priceBook)
        {
            // Defaults rounding to RoundFirst.Width and passes the given price book.
            return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, RoundFirst.Width, priceBook);
        }

        public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height, ref PricingReturnCodes ReturnCode)
        {
            // All defaults: width-first rounding and price book 0.
            return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, RoundFirst.Width, 0);
        }

        /// <summary>
        /// Non-finite sizes return 999999 with NotFoundWithAnyRounding. This is the same value the
        /// shared method returns when no rounding mode finds a row, so callers see one failure
        /// value either way.
        /// </summary>
        public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, int priceBook, string bizSegment)
        {
            if (float.IsNaN(Width) || float.IsNaN(Height) || float.IsInfinity(Width) || float.IsInfinity(Height))
            {
                ReturnCode = PricingReturnCodes.NotFoundWithAnyRounding;
                return 999999;
            }
            else
            {
                // Finite sizes are formatted with round-trip "R" in the current culture and parsed
                // back with the current culture in LookupPricingDimSingle, so the value is
                // unchanged before it is written into the SQL as an invariant literal. Because T
                // is string here, this float path never binds width and height as parameters.
                return this.LookupPricingDimShared<string>(PriceCode, PriceGroup, Width.ToString("R"), Height.ToString("R"), out ReturnCode, roundFirst, priceBook, bizSegment);
            }
        }

        public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, int priceBook)
        {
            // Adds an empty segment.
            return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, roundFirst, priceBook, string.Empty);
        }

        public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height, ref PricingReturnCodes ReturnCode, RoundFirst roundFirst)
        {
            // Adds price book 0.
            return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, roundFirst, 0);
        }

        public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height, ref PricingReturnCodes ReturnCode, int priceBook, string bizSegment)
        {
            // Defaults rounding to RoundFirst.Width.
            return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, RoundFirst.Width, priceBook, bizSegment);
        }

        public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height, ref PricingReturnCodes ReturnCode, int priceBook)
        {
            // Defaults rounding to RoundFirst.Width with the given book.
            return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, RoundFirst.Width, priceBook);
        }

        public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height, ref PricingReturnCodes ReturnCode)
        {
            // All defaults for float sizes.
            return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, RoundFirst.Width, 0);
        }

        /// <summary>
        /// Runs one dimension-price query for a single rounding mode and returns the first price,
        /// or null when no row matches. ReturnCode is set to RoundType only on a hit, so a miss
        /// leaves the caller's value untouched.
        /// </summary>
        private float? LookupPricingDimSingle<T>(string PriceCode, string PriceGroup, T Width, T Height, PricingReturnCodes RoundType, int priceBook, string bizSegment, bool ByHeight, ref PricingReturnCodes ReturnCode)
        {
            using (IDbCommand cmd = DBFactory.GetCommand(m_ProviderType))
            {
                string sSQL = "SELECT ";
                // SQL Server limits rows with TOP 1 and SqliteCE with LIMIT 1 at the end; other
                // providers may return every matching row, but only the first is read.
                if (m_ProviderType == DataProviderType.SqlServer)
                {
                    sSQL += "TOP 1 ";
                }
                sSQL += "price FROM dimpricing ";
                // Schema 3.0 and later join productgroups so that quote-date windows can be
                // filtered and ordered below. The LEFT OUTER JOIN keeps rows with no product
                // group; their pg columns are null and pass the is-null alternatives.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_3_0_0_0_)
                {
                    sSQL += "LEFT OUTER JOIN productgroups pg ON pg.id = dimpricing.ProdGroupID ";
                }
                string oper, oper2;
                // oper and oper2 receive the width and height comparison operators for this
                // rounding mode.
                DataAccessStatic.GetRoundTypeOperators(RoundType, out oper, out oper2);
                // Sizes are bound as parameters only when they are floats and the provider is not
                // SqliteCE. Otherwise they are written into the SQL text as invariant "r"
                // literals, which keeps the decimal separator a period whatever the culture.
                bool bIsGenericType = (Width is float) && !(m_ProviderType == DataProviderType.SqliteCE);
                string sWidth, sHeight;
                if (bIsGenericType)
                {
                    sWidth = sHeight = "?";
                }
                else
                {
                    // For a string T, Convert.ToSingle parses with the current culture and throws
                    // FormatException on text that is not a number.
                    sWidth = Convert.ToSingle(Width).ToString("r",
                        System.Globalization.CultureInfo.InvariantCulture);
                    sHeight = Convert.ToSingle(Height).ToString("r",
                        System.Globalization.CultureInfo.InvariantCulture);
                }

                // Every ? is paired with the parameter added at the same position, so later
                // clauses add their parameters in the order their placeholders appear; adding one
                // out of order would shift all following bindings.
                sSQL += "where pricecode = ? and groupid = ? and width " +
                    oper + " " + sWidth + " and height " + oper2 + " " +
                    sHeight + " ";

                // A blank or whitespace-only PriceCode is bound as DBNull; a null PriceCode throws
                // at Trim.
                if (PriceCode.Trim().Length == 0)
                {
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@PriceCode", DBNull.Value));
                }
                else
                {
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@PriceCode", this.SafeString(PriceCode)));
                }

                cmd.Parameters.Add(
                    DBFactory.GetParameter(
                    m_ProviderType,
                    "@GroupID", PriceGroup));

                if (bIsGenericType)
                {
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@Width", Width));
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@Height", Height));
                }

                // Schema 2.0.30 adds price books. Rows with no book or book 0 always qualify, and
                // a book-specific row qualifies only for the requested priceBook, so the default 0
                // matches only the general rows.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_2_0_30_0_)
                {
                    sSQL += "AND (PriceBook IS NULL OR PriceBook = 0 OR PriceBook = ?) ";
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@PriceBookID", priceBook));
                }

                // Dimension ordering is added only for rounding modes other than Found. Sorting
                // ascending with the ByHeight-chosen column first returns the smallest qualifying
                // size.
                string sOrder = string.Empty;
                if (RoundType != PricingReturnCodes.Found)
                {
                    sOrder = ByHeight ? "Height,Width" : "Width,Height";
                }

                // For schema 3.0, a row applies if its segment equals bizSegment or is blank or
                // null, and if the current effective date lies within its effective and quote
                // windows. Ties go to the latest quote start, then to the latest effective date.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_3_0_0_0_)
                {
                    sSQL = sSQL + " and (BizSegment = ? or BizSegment = '' or BizSegment is null)";
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@BizSegment", bizSegment ?? string.Empty));
                    sSQL += " and (EffectiveDate <= ? or EffectiveDate is null) and (pg.StartQuoteDate <= ? or pg.StartQuoteDate is null) and (pg.StopQuoteDate >= ? or pg.StopQuoteDate is null) ";
                    if (!string.IsNullOrEmpty(sOrder))
                    {
                        sOrder += ",";
                    }
                    sOrder += "pg.StartQuoteDate DESC, EffectiveDate DESC";
                    // All three date placeholders are bound to EffectiveOrCurrentDate, in the
                    // order they appear in the text.
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@EffectiveDate", this.EffectiveOrCurrentDate));
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@StartQuoteDate", this.EffectiveOrCurrentDate));
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@StopQuoteDate", this.EffectiveOrCurrentDate));
                }
                else if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_2_0_0_0_)
                {
                    // Schemas from 2.0 up to 3.0 filter and order by EffectiveDate alone, with no
                    // productgroups join.
                    sSQL += " and (EffectiveDate <= ? or EffectiveDate is null) ";
                    if (!string.IsNullOrEmpty(sOrder))
                    {
                        sOrder += ",";
                    }
                    sOrder += "EffectiveDate DESC";
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@EffectiveDate", this.EffectiveOrCurrentDate));
                }

                // When RoundType is Found on a schema older than 2.0, no ORDER BY is added, and
                // the database decides which matching row comes first.
                if (!string.IsNullOrEmpty(sOrder))
                {
                    sSQL += " ORDER BY " + sOrder;
                }

                if (m_ProviderType == DataProviderType.SqliteCE)
                {
                    sSQL += " LIMIT 1";
                }

                cmd.CommandText = sSQL;
                cmd.Connection = pplusConn;
                cmd.CommandType = CommandType.Text;
                float? decTmp = null;
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // The price column is read as a double and narrowed to float, so the
                        // column must be readable through GetDouble.
                        decTmp = (float)reader.GetDouble(0);
                        ReturnCode = RoundType;
                    }
                }
                return decTmp;
            }
        }

        /// <summary>
        /// Tries each rounding mode in the order DetermineRoundingOrderOfPrecedence gives, passing
        /// addRoundType through as ByHeight, until one returns a price. The whole loop runs under
        /// m_oLocker, the lock the other lookups in this file take around their database work.
        /// </summary>
        private float LookupPricingDimShared<T>(string PriceCode, string PriceGroup, T Width, T Height, out PricingReturnCodes ReturnCode, RoundFirst roundFirst, int priceBook, string bizSegment)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupPricingDimShared");
                bool addRoundType;
                PricingReturnCodes[] roundTypes;
                DataAccessStatic.DetermineRoundingOrderOfPrecedence(roundFirst, out roundTypes, out addRoundType);
                // Starts as NotFoundWithAnyRounding and changes only when a mode finds a row.
                ReturnCode = PricingReturnCodes.NotFoundWithAnyRounding;
                float? decTmp = null;
                foreach (PricingReturnCodes curRoundType in roundTypes)
                {
                    // Each pass shares the same ReturnCode by reference; once a mode hits, the
                    // loop stops, so later modes cannot overwrite it.
                    decTmp = LookupPricingDimSingle<T>(PriceCode, PriceGroup, Width, Height,
                        curRoundType, priceBook, bizSegment, addRoundType, ref ReturnCode);
                    if (decTmp != null)
                    {
                        break;
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                // A miss in every mode yields 999999 rather than null.
                return (decTmp == null ? 999999 : decTmp.Value);
            }
        }


        /// <summary>
        /// Finds the smallest row that covers the requested size: width, height and
        /// TotalWidthAndHeight must each be at least the requested values, and ordering by
        /// TotalWidthAndHeight ascending picks the smallest total. Unlike the single-mode query,
        /// sizes are always bound as parameters, on every provider, and a hit sets ReturnCode to
        /// FoundBestFitMatch.
        /// </summary>
        private float? LookupPricingDimBestFitMatch<T>(
            string PriceCode, string PriceGroup, T Width, T Height, float TotalDimensions, int priceBook, string bizSegment,
            ref PricingReturnCodes ReturnCode)
        {
            using (IDbCommand cmd = DBFactory.GetCommand(m_ProviderType))
            {
                string sSQL = "select ";
                if (m_ProviderType == DataProviderType.SqlServer)
                {
                    sSQL += "TOP 1 ";
                }
                sSQL += "price ";
                sSQL += "from dimpricing ";
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_3_0_0_0_)
                {
                    sSQL += "left outer join productgroups pg on pg.id = dimpricing.ProdGroupID ";
                }
                // Example: for a 30 by 40 request with TotalDimensions 70, a 32x40 row with total
                // 72 and a 36x48 row with total 84 both qualify, and the 32x40 price is returned.
                sSQL += "where pricecode = ? and groupid = ? and width >= ? and height >= ? and TotalWidthAndHeight >= ? ";
                if (PriceCode.Trim().Length == 0)
                {
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@PriceCode", DBNull.Value));
                }
                else
                {
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@PriceCode", this.SafeString(PriceCode)));
                }

                cmd.Parameters.Add(
                    DBFactory.GetParameter(
                    m_ProviderType,
                    "@GroupID", PriceGroup));

                cmd.Parameters.Add(
                    DBFactory.GetParameter(
                    m_ProviderType,
                    "@Width", Width));

                cmd.Parameters.Add(
                    DBFactory.GetParameter(
                    m_ProviderType,
                    "@Height", Height));

                cmd.Parameters.Add(
                    DBFactory.GetParameter(
                    m_ProviderType,
                    "@TotalWidthAndHeight", TotalDimensions));

                // Same price-book rule as the single-mode query.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_2_0_30_0_)
                {
                    sSQL += "AND (PriceBook IS NULL OR PriceBook = 0 OR PriceBook = ?) ";
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@PriceBookID", priceBook));
                }

                // Schema 3.0 adds segment and quote-window filters, and after the smallest total
                // it prefers the latest quote start, then the latest effective date.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_3_0_0_0_)
                {
                    sSQL = sSQL + " and (BizSegment = ? or BizSegment = '' or BizSegment is null)";
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@BizSegment", bizSegment ?? string.Empty));
                    sSQL += " and (EffectiveDate <= ? or EffectiveDate is null) and (pg.StartQuoteDate <= ? or pg.StartQuoteDate is null) and (pg.StopQuoteDate >= ? or pg.StopQuoteDate is null) ";
                    sSQL += " order by TotalWidthAndHeight, pg.StartQuoteDate DESC, EffectiveDate DESC";
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@EffectiveDate", this.EffectiveOrCurrentDate));
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@StartQuoteDate", this.EffectiveOrCurrentDate));
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@StopQuoteDate", this.EffectiveOrCurrentDate));
                }
                else if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_2_0_0_0_)
                {
                    sSQL += " and (EffectiveDate <= ? or EffectiveDate is null) ";
                    sSQL += " order by TotalWidthAndHeight ASC, EffectiveDate DESC";
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@EffectiveDate", this.EffectiveOrCurrentDate));
                }
                else
                {
                    // Before schema 2.0, only the size total orders the rows.
                    sSQL += "order by TotalWidthAndHeight ASC";
                }

                if (m_ProviderType == DataProviderType.SqliteCE)
                {
                    sSQL += " LIMIT 1";
                }

                cmd.CommandText = sSQL;
                cmd.Connection = pplusConn;
                cmd.CommandType = CommandType.Text;
                float? decTmp = null;
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        decTmp = (float)reader.GetDouble(0);
                        ReturnCode = PricingReturnCodes.FoundBestFitMatch;
                    }
                }
                return decTmp;
            }
        }
        #endregion

        #region LookupDimAttr

        /// <summary>
        /// Keeps translation off for callers that do not pass the flag.
        /// </summary>
        private string LookupDimAttrShared<T>(string Code, string Group, T Width, T Height, out PricingReturnCodes ReturnCode, RoundFirst roundFirst, string bizSegment, bool CheckForLimitation, ref bool IsLimitation)
        {
            return this.LookupDimAttrShared<T>(Code, Group, Width, Height, out ReturnCode, roundFirst, bizSegment, CheckForLimitation, ref IsLimitation, false);
        }

        /// <summary>
        /// Tries each rounding mode under m_oLocker and stops at the first one that finds a row,
        /// which it detects by ReturnCode leaving NotFoundWithAnyRounding. guAttrPricingID receives
        /// the matched row's ID, which keys the DimAttrPricing translation when
        /// IsMessageNeedToTranslate is set. A complete miss returns an empty string, never null.
        /// </summary>
        private string LookupDimAttrShared<T>(string Code, string Group, T Width, T Height, out PricingReturnCodes ReturnCode, RoundFirst roundFirst, string bizSegment, bool CheckForLimitation, ref bool IsLimitation, bool IsMessageNeedToTranslate)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupDimAttrShared");
                // Reset first so that the loop's exit test sees only codes set during this call.
                ReturnCode = PricingReturnCodes.NotFoundWithAnyRounding;
                bool addRoundType;
                PricingReturnCodes[] roundTypes;
                DataAccessStatic.DetermineRoundingOrderOfPrecedence(roundFirst, out roundTypes, out addRoundType);
                string sTemp = null;

                Guid guAttrPricingID = Guid.Empty;
                foreach (PricingReturnCodes curRoundType in roundTypes)
                {
                    sTemp = LookupDimAttrSingle<T>(Code, Group, Width, Height,
                        curRoundType, bizSegment, addRoundType, ref ReturnCode, CheckForLimitation, ref IsLimitation, ref guAttrPricingID);
                    if (ReturnCode != PricingReturnCodes.NotFoundWithAnyRounding)
                    {
                        // Only the winning value is translated, keyed by the row ID as text.
                        if (IsMessageNeedToTranslate)
                            sTemp = this.TranslateMessage(sTemp, guAttrPricingID.ToString(), TranslationTables.DimAttrPricing, "AttrValue");
                        break;
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return (sTemp ?? string.Empty);
            }
        }

        /// <summary>
        /// Convenience form that discards the matched row ID.
        /// </summary>
        private string LookupDimAttrSingle<T>(string Code, string Group, T Width, T Height, PricingReturnCodes RoundType, string bizSegment, bool ByHeight, ref PricingReturnCodes ReturnCode, bool CheckForLimitation, ref bool IsLimitation)
        {
            Guid guID = Guid.Empty;
            return this.LookupDimAttrSingle<T>(Code, Group, Width, Height, RoundType, bizSegment, ByHeight, ref ReturnCode, CheckForLimitation, ref IsLimitation, ref guID);
        }

        /// <summary>
        /// Looks up one attribute value for a single rounding mode. Plain lookups are memoized per
        /// instance, including misses: a null value is cached too, so a repeated miss returns null
        /// without a query and leaves ReturnCode unchanged. Limitation checks always query and
        /// never touch the caches, so IsLimitation always comes from a fresh row.
        /// </summary>
        private string LookupDimAttrSingle<T>(string Code, string Group, T Width, T Height, PricingReturnCodes RoundType, string bizSegment, bool ByHeight, ref PricingReturnCodes ReturnCode, bool CheckForLimitation, ref bool IsLimitation, ref Guid ID)
        {
            string sTemp = null;
            // Code "A", Group "5", sizes 30 and 40, an empty segment, mode Found and ByHeight
            // false give "A | 5 | 30 | 40 | Found |  | False". Width.ToString() uses the current
            // culture, and a null segment produces the same key as an empty one, which matches the
            // query's treatment of null.
            string sKey = Code + " | " + Group + " | " + Width.ToString() + " | " + Height.ToString() + " | " + RoundType.ToString() + " | " + bizSegment + " | " + ByHeight.ToString();
            if (!CheckForLimitation && m_oDimAttrSingleCache.ContainsKey(sKey))
            {
                sTemp = m_oDimAttrSingleCache[sKey];
                // The ID cache is checked separately; an entry stored for a miss holds the ID
                // passed in, which from the callers here is Guid.Empty.
                if (m_oDimAttrSingleIDCache.ContainsKey(sKey)) { ID = m_oDimAttrSingleIDCache[sKey]; }
                if (sTemp != null)
                {
                    ReturnCode = RoundType;
                }
            }
            else
            {
                using (IDbCommand cmd = DBFactory.GetCommand(m_ProviderType))
                {
                    string sSQL = "SELECT ";
                    if (m_ProviderType == DataProviderType.SqlServer)
                    {
                        sSQL += "TOP 1 ";
                    }

                    if (CheckForLimitation) { sSQL += "AttrValue, fldDesc, DimAttrPricing.ID FROM DimAttrPricing "; }
                    else { sSQL += "AttrValue, DimAttrPricing.ID FROM DimAttrPricing "; }

                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_3_0_0_0_)
                    {
                        sSQL += "LEFT OUTER JOIN productgroups pg ON pg.id = DimAttrPricing.ProdGroupID ";
                    }
                    // Code goes into the SQL as a quoted literal, with single quotes doubled by
                    // SafeString, while Group is bound as a parameter; a null Code throws in
                    // SafeString.
                    sSQL += "WHERE code = '" + this.SafeString(Code) + "' AND groupid = ? ";
                    cmd.Parameters.Add(
                        DBFactory.GetParameter(
                        m_ProviderType,
                        "@GroupID", Group));

                    string oper, oper2;
                    DataAccessStatic.GetRoundTypeOperators(RoundType, out oper, out oper2);
                    // The same float-and-not-SqliteCE rule as in the pricing query chooses between
                    // bound parameters and invariant literals. Parameters here follow the order
                    // GroupID, Width, Height to match the placeholders.
                    bool bIsGenericType = (Width is float) && !(m_ProviderType == DataProviderType.SqliteCE);
                    string sWidth, sHeight;
                    if (bIsGenericType)
                    {
                        sWidth = sHeight = "?";
                    }
                    else
                    {
                        sWidth = Convert.ToSingle(Width).ToString("r",
                            System.Globalization.CultureInfo.InvariantCulture);
                        sHeight = Convert.ToSingle(Height).ToString("r",
                            System.Globalization.CultureInfo.InvariantCulture);
                    }

                    sSQL += "AND width " + oper + " " + sWidth +
                        " AND height " + oper2 + " " + sHeight + " ";

                    if (bIsGenericType)
                    {
                        cmd.Parameters.Add(
                            DBFactory.GetParameter(
                            m_ProviderType,
                            "@Width", Width));
                        cmd.Parameters.Add(
                            DBFactory.GetParameter(
                            m_ProviderType,
                            "@Height", Height));
                    }

                    // Dimension ordering is always applied here, including for the Found mode, and
                    // attributes have no price-book filter.
                    string sOrder = ByHeight ? "Height,Width" : "Width,Height";

                    // Schema 3.0 segment and date-window filters, bound in placeholder order, with
                    // the latest quote start and then the latest effective date preferred.
                    if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_3_0_0_0_)
                    {
                        sSQL = sSQL + " and (BizSegment = ? or BizSegment = '' or BizSegment is null)";
                        cmd.Parameters.Add(
                            DBFactory.GetParameter(
                            m_ProviderType,
                            "@BizSegment", bizSegment ?? string.Empty));
                        sSQL += " and (EffectiveDate <= ? or EffectiveDate is null) and (pg.StartQuoteDate <= ? or pg.StartQuoteDate is null) and (pg.StopQuoteDate >= ? or pg.StopQuoteDate is null) ";
                        sOrder += ",pg.StartQuoteDate DESC, EffectiveDate DESC";
                        cmd.Parameters.Add(
                            DBFactory.GetParameter(
                            m_ProviderType,
                            "@EffectiveDate", this.EffectiveOrCurrentDate));
                        cmd.Parameters.Add(
                            DBFactory.GetParameter(
                            m_ProviderType,
                            "@StartQuoteDate", this.EffectiveOrCurrentDate));
                        cmd.Parameters.Add(
                            DBFactory.GetParameter(
                            m_ProviderType,
                            "@StopQuoteDate", this.EffectiveOrCurrentDate));
                    }
                    else if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_2_0_0_0_)
                    {
                        // Schemas from 2.0 up to 3.0 use only the effective-date filter.
                        sSQL += " and (EffectiveDate <= ? or EffectiveDate is null) ";
                        sOrder += ",EffectiveDate DESC";
                        cmd.Parameters.Add(
                            DBFactory.GetParameter(
                            m_ProviderType,
                            "@EffectiveDate", this.EffectiveOrCurrentDate));
                    }
                    // sSQL already ends with a space from the size or date clause, so ORDER BY can
                    // follow directly.
                    sSQL += "ORDER BY " + sOrder;

                    if (m_ProviderType == DataProviderType.SqliteCE)
                    {
                        sSQL += " LIMIT 1";
                    }

                    cmd.CommandText = sSQL;
                    cmd.Connection = pplusConn;
                    cmd.CommandType = CommandType.Text;

                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // GetString requires AttrValue to be a non-null string column.
                            sTemp = reader.GetString(0);
                            ReturnCode = RoundType;
                            // IsLimitation becomes true only for an exact, case-sensitive fldDesc
                            // of Limitation, and it is left untouched when no row matches.
                            if (CheckForLimitation) { IsLimitation = (reader["fldDesc"].ToString() == "Limitation"); }
                            // The ID column's text must parse as a Guid; otherwise the constructor
                            // throws FormatException.
                            ID = new Guid(reader["ID"].ToString());
                        }
                    }
                }
                // Caches the value and ID, including a null value on a miss. Dictionary.Add throws
                // on an existing key, and reaching this point outside a limitation check means
                // ContainsKey found no value entry.
                if (!CheckForLimitation)
                {
                    m_oDimAttrSingleCache.Add(sKey, sTemp);
                    m_oDimAttrSingleIDCache.Add(sKey, ID);
                }
            }
            return sTemp;
        }
        #endregion

        #region Other procedures
        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal; for example,
        /// it's becomes it''s. A null input throws NullReferenceException.
        /// </summary>
        private string SafeString(string instr)
        {
            return instr.Replace("'", "''");
        }

        #endregion

        #endregion

        #region IAppDataAccess LookupAttribute implementation

        /// <summary>
        /// Looks up attribs that contain the two specified attributes
        /// </summary>
        /// <param name="Attr1">first attribute</param>
        /// <param name="Attr2">second attribute</param>
        /// <param name="GroupID">the group</param>
        /// <returns>Attributes matching the given attributes.</returns>
        public IDictionary<string, string> LookupAttributesByAttr1And2(string Attr1, string Attr2, int GroupID)
        {
            // The cache key joins both attributes, the group and the effective date's day ticks
            // with a "||" separator flanked by null characters, so entries are kept per day. The
            // dictionary is stored through DictionaryToArray and rebuilt with ArrayToDictionary,
            // matching the Tuple<string, string>[] type argument.
            return DataAccessStatic.RunCachedLookup<IDictionary<string, string>, Tuple<string, string>[]>(
                this.m_oCache, this.m_oCacheSettings,
                DataAccessCacheTimeToLiveSettings.CacheTypes.LookupDictionaries,
                string.Join("\0||\0", new object[]
                            { 
                                Attr1, 
                                Attr2, 
                                GroupID,
                                EffectiveOrCurrentDate.Date.Ticks.ToString()
                            }),
                () =>
                {
                    // Raptor initialization runs before the check, so m_oAttributeTableTwoAttrKey
                    // reflects its outcome; while that table is null, the SQL path is used even
                    // when Raptor is enabled.
                    if (m_bUseRaptorDB)
                    {
                        InitRaptorDB(true);
                    }

                    if (m_bUseRaptorDB && m_oAttributeTableTwoAttrKey != null)
                    {
                        return RaptorDataAccessStatic.LookupAttributeByAttribute1And2(m_oAttributeTableTwoAttrKey, m_eRaptorAttributeSchemaVersion, Attr1, Attr2, GroupID.ToString(), EffectiveOrCurrentDate.Date);
                    }
                    else
                    {
                        // The SQL path runs under m_oLocker and passes dtEffectiveDate's date, or
                        // today when dtEffectiveDate is DateTime.MinValue.
                        lock (m_oLocker)
                        {
                            return DataAccessStatic.LookupAttributesByAttr1And2(Attr1, Attr2, GroupID,
                                this.pplusConn, this.m_eCurrentSchemaVersion,
                                this.dtEffectiveDate == DateTime.MinValue ? DateTime.Today : this.dtEffectiveDate.Date,
                                m_oCache, m_oCacheSettings);
                        }
                    }
                },
                DataAccessStatic.DictionaryToArray,
                DataAccessStatic.ArrayToDictionary);
        }

        /// <summary>
        /// Looks up the attribute value for the given attributes and group, using the cache
        /// </summary>
        /// <param name="Attr1">attribute1</param>
        /// <param name="Attr2">attribute2</param>
        /// <param name="Attr3">attribute3</param>
        /// <param name="Group">the group</param>
        /// <returns>Attribute value corresponding to given attribute, Empty
        /// if not found.</returns>
        public string LookupAttribute(string Attr1, string Attr2, string Attr3, string Group)
        {
            // The key adds the current culture's LCID to the attributes, group and day ticks, so
            // the same lookup under two cultures is cached twice; on the SQL path the result is
            // translated before it is cached.
            return DataAccessStatic.RunCachedLookup<string>(
                this.m_oCache, this.m_oCacheSettings,
                DataAccessCacheTimeToLiveSettings.CacheTypes.Lookups,
                string.Join("\0||\0", new object[]
                            {
                                Attr1, 
                                Attr2, 
                                Attr3, 
                                Group,
                                EffectiveOrCurrentDate.Date.Ticks.ToString(),
                                System.Globalization.CultureInfo.CurrentCulture.LCID
                            }),
                () =>
                {
                    return LookupAttributeImplementation(Attr1, Attr2, Attr3, Group);
                });
        }

        /// <summary>
        /// Uses RaptorDB when it is enabled and the three-attribute table is loaded, and the SQL
        /// lookup otherwise; only the SQL path translates its result.
        /// </summary>
        private string LookupAttributeImplementation(string Attr1, string Attr2, string Attr3, string Group)
        {
            if (m_bUseRaptorDB)
            {
                InitRaptorDB(false);
            }

            if (m_bUseRaptorDB && m_oAttributeTableThreeAttrKey != null)
            {
                lock (m_oLocker)
                {
                    return RaptorDataAccessStatic.LookupAttribute(m_oAttributeTableThreeAttrKey, m_eRaptorAttributeSchemaVersion, Attr1, Attr2, Attr3, Group, this.EffectiveOrCurrentDate.Date);
                }
            }
            else
            {
                lock (m_oLocker)
                {
                    DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupAttributeImplementation");
                    int intTmp;
                    string sReturn = string.Empty;
                    // A Group that does not parse as an integer after trimming skips the query,
                    // and the empty string still goes through TranslateMessage.
                    if (int.TryParse(Group.Trim(), out intTmp))
                    {
                        sReturn = DataAccessStatic.LookupAttributesImplementation(this.pplusConn, this.m_ProviderType, this.CurrentSchemaVersion,
                        Attr1, Attr2, Attr3, intTmp, this.EffectiveOrCurrentDate.Date, m_oCache, m_oCacheSettings);
                    }
                    DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                    // The translation key combines group and value, so Group "7" with the value
                    // "Red" gives "7_Red".
                    return this.TranslateMessage(sReturn, string.Format("{0}_{1}", Group, sReturn),
                        TranslationTables.TechAttrValues, "AttrValueTranslation");
                }
            }
        }
        #endregion
    }
}
