/*
 * Looks up size-dependent prices and dimensional attribute values for LocalDataAccess against its
 * open pplusConn connection. Interpolated pricing queries DimPricing for the four stored rows that
 * surround a requested width and height and blends their prices linearly. The edgeInterpolation
 * argument decides what happens when the request lies outside the stored sizes. Best-fit pricing
 * and attribute lookups try an exact rounded match, then a size-range round-up through
 * LookupPricingDimSingle or LookupDimAttrSingle, then one fallback: a combined-size match when
 * m_bNewDimPricingTable is set, or otherwise three rounded queries compared by total offset. A
 * PricingReturnCodes value reports which stage matched; interpolation and best-fit pricing report
 * a miss as 999999f, and best-fit attribute lookups report it as an empty string.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SQLite;
using RaptorDB;
using ZALDETIA.CommonLibrary;
using System.Runtime.Caching;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess : IAppDataAccess
    {
        #region Public methods
        /// <summary>
        /// Lookup price on DimPricing table.
        /// Use a straight 1-2D interpolation method (1D if the surrounding widths
        /// or heights coincide; 2D otherwise).
        /// </summary>
        /// <param name="PriceCode">Price Code</param>
        /// <param name="PriceGroup">Price Group</param>
        /// <param name="Width">Width</param>
        /// <param name="Height">Height</param>
        /// <returns>Dim Price</returns>
        public float LookupPricingDimInterpolation(string PriceCode,
            int PriceGroup,
            float Width,
            float Height,
            int priceBook,
            string bizSegment,
            EdgeInterpolation edgeInterpolation
            )
        {
            // Sizes that are NaN or infinite can't be compared in the range queries, so the method
            // gives up before touching the database.
            if (float.IsNaN(Width) || float.IsNaN(Height) || float.IsInfinity(Width)
                || float.IsInfinity(Height))
            {
                // 999999f is the no-price value this method also returns when the corner lookups
                // rule a price out; the best-fit pricing methods below return the same number on a
                // miss.
                return 999999f;
            }

            // Default all our output values.
            float PriceValue = 999999f;
            // miss00 is set when no row lies at or above both requested sizes, and miss11 when no
            // row lies at or below both. Only these two corners are flagged; the two mixed corners
            // simply keep their defaults when absent.
            bool miss00 = false;
            bool miss11 = false;

            // Corner prices. The first digit is the width side and the second the height side,
            // with 0 meaning at or above the request and 1 at or below it: v00 is larger in both,
            // v01 has the larger width and smaller height, v10 the smaller width and larger
            // height, and v11 is smaller in both.
            float v00 = 999999f;
            float v01 = 999999f;
            float v10 = 999999f;
            float v11 = 999999f;

            // d00W and d00H end up as the upper width and height edges, d11W and d11H as the lower
            // ones. They start at opposite float extremes so the Math.Max and Math.Min merges
            // below accept the first real value. A lower edge still at float.MaxValue afterwards
            // means nothing was found on that side.
            float d00W = float.MinValue;
            float d11W = float.MaxValue;
            float d00H = float.MinValue;
            float d11H = float.MaxValue;

            // Create our Sql Statement.
            string sqlFormat = "SELECT ";
            // SQL Server limits the result with TOP 1 here and SQLite with LIMIT 1 at the end;
            // other providers get neither, but only the first row of each reader is read either
            // way, so the ORDER BY decides which row is used.
            if (m_ProviderType == DataProviderType.SqlServer)
            {
                sqlFormat += "TOP 1 ";
            }
            // {0} and {1} take the width and height comparison operators, {2} and {3} the sort
            // directions, so one template serves all four corner queries. Rows with a null or zero
            // PriceBook, or an empty or null BizSegment, match any book or segment. Dated rows
            // count only once effective and inside the product group's quote window, and among
            // rows of equal size the latest StartQuoteDate, then the latest EffectiveDate, comes
            // first.
            sqlFormat += " [Price], [Width], [Height]"
                     + @"
                                    FROM     [DimPricing]
                                             LEFT OUTER JOIN [ProductGroups] PG
                                             ON       PG.[ID] = [DimPricing].[ProdGroupID]
                                    WHERE    PriceCode        = @PriceCode
                                    AND      [GroupID]        = @PriceGroup
                                    AND      [Width]         {0} @Width
                                    AND      [Height]        {1} @Height
                                    AND
                                             (
                                                      PriceBook IS NULL 
                                             OR       PriceBook = 0
                                             OR       PriceBook = @PriceBook
                                             )
                                    AND
                                             (
                                                      BizSegment       = @BizSegment
                                             OR       BizSegment       = ''
                                             OR       BizSegment IS NULL
                                             )
                                    AND
                                             (
                                                      EffectiveDate      <= @CurrentDate
                                             OR       EffectiveDate IS NULL
                                             )
                                    AND
                                             (
                                                      PG.StartQuoteDate      <= @CurrentDate
                                             OR       PG.StartQuoteDate IS NULL
                                             )
                                    AND
                                             (
                                                      PG.StopQuoteDate      >= @CurrentDate
                                             OR       PG.StopQuoteDate IS NULL
                                             )
                                    ORDER BY [Width] {2},
                                             [Height] {3},
                                             PG.StartQuoteDate DESC,
                                             EffectiveDate DESC";

            // Appended after the ORDER BY clause, which is where SQLite expects LIMIT.
            if (m_ProviderType == DataProviderType.SQLite)
            {
                sqlFormat += " LIMIT 1";
            }

            // Get the values in the corners that we need for the Interpolation.
            using (IDbCommand command = DBFactory.GetCommand(m_ProviderType))
            {
                // One command is reused for all four corner queries; its parameters are bound once
                // below and only CommandText changes between executions.
                command.Connection = this.pplusConn;
                // First corner: at least as wide and as tall, smallest first, giving the nearest
                // stored row above the request in both sizes.
                command.CommandText = String.Format(sqlFormat, ">=", ">=", "ASC", "ASC");
                command.CommandType = CommandType.Text;

                // A blank price code is sent as null rather than as an empty or trimmed string.
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@PriceCode", PriceCode.Trim().Length == 0 ? null : this.SafeString(PriceCode)));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@PriceGroup", PriceGroup));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Width", Width));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Height", Height));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@PriceBook", priceBook));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@BizSegment", bizSegment));
                // This single date parameter feeds the effective-date and both quote-window
                // filters in the template.
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@CurrentDate", this.EffectiveOrCurrentDate));
                using (IDataReader dr00 = command.ExecuteReader())
                {
                    // This corner sets both upper edges directly; the later queries only merge
                    // candidates into the edges through Math.Max or Math.Min.
                    if (dr00.Read())
                    {
                        v00 = Convert.ToSingle(dr00["Price"]);
                        d00W = Convert.ToSingle(dr00["Width"]);
                        d00H = Convert.ToSingle(dr00["Height"]);
                    }
                    else
                    {
                        // Without this corner, Exact, NoInterp and Extrapolate all return 999999f
                        // below.
                        miss00 = true;
                    }
                }

                // Second corner: at least as wide but no taller, taking the narrowest qualifying
                // width and then the tallest height not above the request.
                command.CommandText = String.Format(sqlFormat, ">=", "<=", "ASC", "DESC");
                using (IDataReader dr01 = command.ExecuteReader())
                {
                    if (dr01.Read())
                    {
                        v01 = Convert.ToSingle(dr01["Price"]);
                        // This row's width is another candidate for the upper width edge, and its
                        // height a candidate for the lower height edge.
                        d00W = Math.Max(Convert.ToSingle(dr01["Width"]), d00W);
                        d11H = Math.Min(Convert.ToSingle(dr01["Height"]), d11H);
                    }
                }

                // Third corner: no wider but at least as tall, taking the widest width not above
                // the request and then the shortest height not below it.
                command.CommandText = String.Format(sqlFormat, "<=", ">=", "DESC", "ASC");
                using (IDataReader dr10 = command.ExecuteReader())
                {
                    if (dr10.Read())
                    {
                        v10 = Convert.ToSingle(dr10["Price"]);
                        // Candidate lower width edge and upper height edge from this row.
                        d11W = Math.Min(Convert.ToSingle(dr10["Width"]), d11W);
                        d00H = Math.Max(Convert.ToSingle(dr10["Height"]), d00H);
                    }
                }

                // Fourth corner: no wider and no taller, the largest row at or below the request
                // in both sizes.
                command.CommandText = String.Format(sqlFormat, "<=", "<=", "DESC", "DESC");
                using (IDataReader dr11 = command.ExecuteReader())
                {
                    if (dr11.Read())
                    {
                        v11 = Convert.ToSingle(dr11["Price"]);
                        // Final merge of the lower edges. If neither this row nor the third corner
                        // exists, d11W stays float.MaxValue; likewise d11H stays float.MaxValue
                        // without this row and the second corner.
                        d11W = Math.Min(Convert.ToSingle(dr11["Width"]), d11W);
                        d11H = Math.Min(Convert.ToSingle(dr11["Height"]), d11H);
                    }
                    else
                    {
                        // The missing lower corner is handled per edgeInterpolation mode below.
                        miss11 = true;
                    }
                }
            }

            // Main interpolation logic
            switch (edgeInterpolation)
            {
                // Exact requires the upper corner but can work from the origin on a missing lower
                // side.
                case EdgeInterpolation.Exact:
                    if (miss00)
                    {
                        return PriceValue;
                    }
                    if (miss11)
                    {
                        // No row lies at or below the requested width, so the lower width edge
                        // becomes width 0 at price 0. Example: with one row 24×48 at 100 and a
                        // request of 12×48, the queries give v00 = v01 = 100, d00W = 24 and d00H =
                        // d11H = 48. This step sets d11W = 0, the height edges coincide, and width
                        // interpolation from 0→0 to 24→100 gives 50 at width 12.
                        if (d11W == float.MaxValue)
                        {
                            d11W = 0;
                            v11 = 0;
                            v10 = 0;
                        }
                        // The same origin rule for height: with no row at or below the requested
                        // height, the lower height edge becomes height 0 and its prices 0.
                        if (d11H == float.MaxValue)
                        {
                            d11H = 0;
                            v11 = 0;
                            v01 = 0;
                        }
                    }
                    break;

                // NoInterp gives a price only when both the upper and the lower corner were found.
                case EdgeInterpolation.NoInterp:
                    if (miss00 || miss11)
                    {
                        return PriceValue;
                    }
                    break;

                // Extrapolate also requires the upper corner, but fills a missing lower side by
                // copying the upper one.
                case EdgeInterpolation.Extrapolate:
                    if (miss00)
                    {
                        return PriceValue;
                    }
                    if (miss11)
                    {
                        // With no row at or below the requested width, the lower width edge takes
                        // the upper edge's width and prices, so the width difference drops out and
                        // only height can vary. In the 12×48 example above this sets d11W = 24 and
                        // v11 = v10 = 100, and the result is v00 = 100.
                        if (d11W == float.MaxValue)
                        {
                            d11W = d00W;
                            v11 = v01;
                            v10 = v00;
                        }
                        // The height counterpart. When both sides were missing, this runs after
                        // the width copy, so v11, v10 and v01 all end up equal to v00.
                        if (d11H == float.MaxValue)
                        {
                            d11H = d00H;
                            v11 = v10;
                            v01 = v00;
                        }
                    }
                    break;
            }

            // We're all set!
            if (d00W == d11W && d00H == d11H)
            {
                // Both pairs of edges coincide, meaning the request sits on a stored size or both
                // sides collapsed, so the upper corner's price is used as is.
                PriceValue = v00;
            }
            else if (d00W == d11W)
            {
                // Widths coincide, so the price varies only with height, between v11 at the lower
                // height edge and v10 at the upper one.
                PriceValue = this.CalcInterpolatedPrice(Height, d11H, d00H, v11, v10);
            }
            else if (d00H == d11H)
            {
                // Heights coincide, so the price varies only with width, between v11 at the lower
                // width edge and v01 at the upper one.
                PriceValue = this.CalcInterpolatedPrice(Width, d11W, d00W, v11, v01);
            }
            else
            {
                // Bilinear case: interpolate along width at the lower height (v11 to v01) and at
                // the upper height (v10 to v00), then along height between those two results.
                // Example: rows 24×48 = 100, 36×48 = 130, 24×60 = 120 and 36×60 = 160 with a
                // request of 30×54 give 115 and 140 along width, then 127.5 along height.
                float tempLeftPrice = this.CalcInterpolatedPrice(Width, d11W, d00W, v11, v01);
                float tempRightPrice = this.CalcInterpolatedPrice(Width, d11W, d00W, v10, v00);
                PriceValue = this.CalcInterpolatedPrice(Height, d11H, d00H, tempLeftPrice, tempRightPrice);
            }
            // An edgeInterpolation value outside the three handled cases skips the miss checks and
            // reaches this point with whatever corners were found.
            return PriceValue;
        }

        /// <summary>
        /// Straight-line value at MyDim on the line through (MinDim, MinPrice) and (MaxDim,
        /// MaxPrice); a MyDim outside that span is extrapolated along the same line. The callers
        /// above pass the lower edge as MinDim and the upper edge as MaxDim. If the two dims are
        /// equal, the float division gives infinity or NaN instead of throwing, and the callers'
        /// equality branches avoid that call.
        /// </summary>
        private float CalcInterpolatedPrice(float MyDim, float MinDim, float MaxDim, float MinPrice, float MaxPrice)
        {
            //derivation of this equation:
            //y = m(x-x1) + y1 = m(x-'MinDim') + 'MinPrice'
            //slope = m = (y2-y1)/(x2-x1) = ('MaxPrice'-'MinPrice')/('MaxDim'-'MinDim')

            float Slope = (MinPrice - MaxPrice) / (MinDim - MaxDim);
            // Example: MinDim 24 at 100, MaxDim 36 at 130 and MyDim 30 give a slope of 30 / 12 =
            // 2.5, so 6 × 2.5 + 100 = 115.
            float EstimatedPrice = (((MyDim - MinDim) * Slope) + MinPrice);
            return EstimatedPrice;
        }

        public PKPriceBookList GetAllPriceBooks()
        {
            // Delegates to the static helper with this instance's connection and current schema
            // version.
            return DataAccessStatic.GetAllPriceBooks(this.pplusConn, false, m_eCurrentSchemaVersion);
        }

        private void InitRaptorDB (bool twoAttrKey)
        {
            // Forwards this instance's settings to the static initializer. The ref arguments let
            // it write back the attribute schema version, the looked-up flags, and the two- and
            // three-key attribute tables onto this instance.
            DataAccessStatic.InitRaptorDB(twoAttrKey, m_oLocker, m_bUseRaptorDB, m_iPKVersion, m_oPKDLLList, m_iCurrentBrandID, m_lBrands, m_sConfiguratorPath,
                    ref m_eRaptorAttributeSchemaVersion, ref m_bLookedUpRaptorTwoKeyDBInfo, ref m_oAttributeTableTwoAttrKey, ref m_bLookedUpRaptorThreeKeyDBInfo, ref m_oAttributeTableThreeAttrKey);
        }

        /// <summary>
        /// Lookup price on Pricing Table  w/o regard to size.
        /// </summary>
        /// <param name="PriceCode">Price Code</param>
        /// <param name="PriceGroup">Price Group</param>
        /// <returns>Non-Dim Price</returns>
        public float LookupPricingNonDim(string PriceCode, string PriceGroup, int priceBook, string bizSegment)
        {
            // The lock on m_oLocker keeps the trace start, the query on the shared connection and
            // the trace end together against other code taking the same lock; the interpolation
            // and best-fit methods in this file do not take it.
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupPricingNonDim");
                float val = DataAccessStatic.LookupPricingNonDim(this.pplusConn, false, m_ProviderType, m_eCurrentSchemaVersion,
                    PriceCode, PriceGroup, priceBook, bizSegment, this.EffectiveOrCurrentDate);
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return val;
            }
        }

        /// <summary>
        /// Lookup price on Pricing Table  w/o regard to size.
        /// </summary>
        /// <param name="PriceCode">Price Code</param>
        /// <param name="PriceGroup">Price Group</param>
        /// <returns>Non-Dim Price</returns>
        public float LookupPricingNonDim(string PriceCode, string PriceGroup, int priceBook)
        {
            // Supplies an empty business segment.
            return this.LookupPricingNonDim(PriceCode, PriceGroup, priceBook, string.Empty);
        }

        public float LookupPricingNonDim(string PriceCode, string PriceGroup)
        {
            // Uses price book 0 when none is given.
            return this.LookupPricingNonDim(PriceCode, PriceGroup, 0);
        }

        /// <summary>
        /// Tries progressively looser matches and stops at the first that yields a price: an exact
        /// rounded size, then a size-range round-up, then one fallback chosen by
        /// m_bNewDimPricingTable. Every stage receives ReturnCode by ref, so the caller can tell
        /// which stage answered.
        /// </summary>
        public float LookupPricingDimBestFit(string PriceCode,
                                            string PriceGroup,
                                            float Width,
                                            float Height,
                                            ref PricingReturnCodes ReturnCode,
                                            int priceBook,
                                            string bizSegment)
        {
            // Non-finite sizes fail before the trace starts, so no EndDebugTrace call is owed on
            // this path.
            if (float.IsNaN(Width) || float.IsNaN(Height) || float.IsInfinity(Width) || float.IsInfinity(Height))
            {
                ReturnCode = PricingReturnCodes.NoMatch;

                return 999999f;
            }

            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupPricingDimBestFit");
            float? result;
            // NoMatch remains the answer if every stage comes back empty.
            ReturnCode = PricingReturnCodes.NoMatch;

            result = this.LookupPricingDimSingle(PriceCode, PriceGroup,
                                                 Width, Height,
                                                 PricingReturnCodes.RoundedExact,
                                                 priceBook, bizSegment, false, ref ReturnCode);
            if (!result.HasValue)
                result = this.LookupPricingDimSingle(PriceCode, PriceGroup,
                                                     Width, Height,
                                                     PricingReturnCodes.RoundedUpBySizeRange,
                                                     priceBook, bizSegment, false, ref ReturnCode);
            // Only one fallback runs: the total-size match when the newer table layout is in use,
            // otherwise the three-query old way. The combined width plus height is the total that
            // the newer match compares against. The old way receives no bizSegment.
            if (!result.HasValue && m_bNewDimPricingTable)
                result = this.LookupPricingDimBestFitMatch(PriceCode, PriceGroup,
                                                           Width, Height,
                                                           Width + Height,
                                                           priceBook, bizSegment,
                                                           ref ReturnCode);
            else if (!result.HasValue)
                result = this.LookupPricingDimBestFitOldWay(PriceCode, PriceGroup,
                                                            Width, Height,
                                                            ref ReturnCode, priceBook);

            // Reached on every path after the trace start, including the no-match path.
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

            // A null from every stage becomes the 999999f no-price value.
            if (!result.HasValue)
                return 999999f;

            return result.Value;
        }
        public float LookupPricingDimBestFit(string PriceCode,
                                            string PriceGroup,
                                            float Width,
                                            float Height,
                                            ref PricingReturnCodes ReturnCode,
                                            int priceBook)
        {
            // Supplies an empty business segment.
            return this.LookupPricingDimBestFit(PriceCode, PriceGroup, Width, Height,
                                                ref ReturnCode, priceBook, string.Empty);
        }
        public float LookupPricingDimBestFit(string PriceCode,
                                            string PriceGroup,
                                            float Width,
                                            float Height,
                                            ref PricingReturnCodes ReturnCode)
        {
            // Uses price book 0 when none is given.
            return this.LookupPricingDimBestFit(PriceCode, PriceGroup, Width, Height,
                                                ref ReturnCode, 0);
        }

        /// <summary>
        /// String sizes skip the NaN and infinity guard and are passed as text to the single-size
        /// and old-way lookups. Only the total for the newer match is parsed here, with float.Parse
        /// in the current culture, so non-numeric text throws a FormatException at that step.
        /// </summary>
        public float LookupPricingDimBestFit(string PriceCode,
                                            string PriceGroup,
                                            string Width,
                                            string Height,
                                            ref PricingReturnCodes ReturnCode,
                                            int priceBook,
                                            string bizSegment)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupPricingDimBestFit");
            float? result;
            ReturnCode = PricingReturnCodes.NoMatch;

            result = this.LookupPricingDimSingle(PriceCode, PriceGroup,
                                                 Width, Height,
                                                 PricingReturnCodes.RoundedExact,
                                                 priceBook, bizSegment, false,
                                                 ref ReturnCode);
            if (!result.HasValue)
                result = this.LookupPricingDimSingle(PriceCode, PriceGroup,
                                                     Width, Height,
                                                     PricingReturnCodes.RoundedUpBySizeRange,
                                                     priceBook, bizSegment, false, ref ReturnCode);
            // The float.Parse calls run only when the first two stages missed and the newer table
            // is in use.
            if (!result.HasValue && m_bNewDimPricingTable)
                result = this.LookupPricingDimBestFitMatch(PriceCode, PriceGroup,
                                                           Width, Height,
                                                           float.Parse(Width) + float.Parse(Height),
                                                           priceBook, bizSegment,
                                                           ref ReturnCode);
            else if (!result.HasValue)
                result = this.LookupPricingDimBestFitOldWay(PriceCode, PriceGroup,
                                                            Width, Height,
                                                            ref ReturnCode, priceBook);

            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

            // As in the float overload, a miss at every stage yields 999999f.
            if (!result.HasValue)
                return 999999f;

            return result.Value;
        }
        public float LookupPricingDimBestFit(string PriceCode,
                                            string PriceGroup,
                                            string Width,
                                            string Height,
                                            ref PricingReturnCodes ReturnCode,
                                            int priceBook)
        {
            // Supplies an empty business segment.
            return LookupPricingDimBestFit(PriceCode, PriceGroup, Width, Height,
                                            ref ReturnCode, priceBook, string.Empty);
        }
        public float LookupPricingDimBestFit(string PriceCode,
                                            string PriceGroup,
                                            string Width,
                                            string Height,
                                            ref PricingReturnCodes ReturnCode)
        {
            // Uses price book 0 when none is given.
            return LookupPricingDimBestFit(PriceCode, PriceGroup, Width, Height,
                                            ref ReturnCode, 0);
        }

        /// <summary>
        /// Finds the attribute on the row with the smallest TotalWidthAndHeight that is at least as
        /// wide, as tall and as large in combined size as the request. Results, including misses
        /// stored as null, are kept in m_oDimAttrBestFitCache under a key built from every
        /// argument, so a repeated request skips the database.
        /// </summary>
        private string LookupDimAttrBestFitMatch<T>(string Code, string Group, T Width, T Height,
                                                double TotalDimensions, string bizSegment,
                                                ref PricingReturnCodes ReturnCode)
        {
            string AttrValue = null;
            // Example: code A, group G, sizes 30 and 50, total 80 and segment S give "A | G | 30 |
            // 50 | 80 | S". A string size "30.0" and a float 30 produce different keys.
            string cacheKey = Code + " | " + Group + " | " + Width + " | " + Height + " | " + TotalDimensions + " | " + bizSegment;
            if (m_oDimAttrBestFitCache.ContainsKey(cacheKey))
            {
                AttrValue = m_oDimAttrBestFitCache[cacheKey];
                // A cached hit reports RoundedDown, as a fresh hit does; a cached miss leaves
                // ReturnCode as the caller set it.
                if (AttrValue != null)
                    ReturnCode = PricingReturnCodes.RoundedDown;
                return AttrValue;
            }
            using (IDbCommand command = DBFactory.GetCommand(m_ProviderType))
            {
                // TOP 1 is added here for SQL Server and LIMIT 1 at the end for SQLite; only the
                // first row is read regardless.
                string sql = "SELECT ";
                if (m_ProviderType == DataProviderType.SqlServer)
                {
                    sql += "TOP 1 ";
                }
                sql += "AttrValue FROM dimattrpricing ";
                // The product group join, and the quote-window filters that use it, apply only
                // from the AddedDimAttrPricingColsNeededForAttrs schema version on.
                if (m_eCurrentSchemaVersion >= DBSchemaVersions.AddedDimAttrPricingColsNeededForAttrs)
                {
                    sql += "LEFT OUTER JOIN productgroups pg ON pg.id = dimattrpricing.ProdGroupID ";
                }
                // Placeholders are positional ? marks, so parameters must be added in the order
                // they appear in the text: code, group, the three sizes when bound, then segment
                // and dates.
                sql += "WHERE code = ? AND groupid = ? ";
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Code", SafeString(Code)));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@GroupID", Group));
                // Sizes are bound as parameters only when they are floats and the provider is not
                // SQLite. String sizes, and any size on SQLite, are written into the SQL text and
                // get no parameter, which keeps the positional order aligned.
                bool isParameterised = (Width is float && !(m_ProviderType == DataProviderType.SQLite));
                string WidthParam, HeightParam, totalDimsParam;
                if (isParameterised)
                {
                    WidthParam = "?";
                    HeightParam = "?";
                    totalDimsParam = "?";
                }
                else
                {
                    // The round-trip "r" format in invariant culture writes text that parses back
                    // to the same float with a dot as decimal separator; for example, 30.5 is
                    // written as 30.5 on any machine culture.
                    WidthParam = Convert.ToSingle(Width).ToString("r", System.Globalization.CultureInfo.InvariantCulture);
                    HeightParam = Convert.ToSingle(Height).ToString("r", System.Globalization.CultureInfo.InvariantCulture);
                    totalDimsParam = Convert.ToSingle(TotalDimensions).ToString("r", System.Globalization.CultureInfo.InvariantCulture);
                }
                // A row qualifies only if it covers the request in width, in height and in
                // combined size.
                sql += "AND width >= " + WidthParam + " AND height >= " + HeightParam + " AND TotalWidthAndHeight >= " + totalDimsParam + " ";
                if(isParameterised)
                { 
                    command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Width", Width));
                    command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Height", Height));
                    command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@TotalWidthAndHeight", TotalDimensions));
                }

                if (m_eCurrentSchemaVersion >= DBSchemaVersions.AddedDimAttrPricingColsNeededForAttrs)
                {
                    // Newest schema: segment-neutral rows match any segment, and rows count only
                    // once effective and inside the product group's quote window. The smallest
                    // combined size wins, then the latest quote start, then the latest effective
                    // date.
                    sql += " and (BizSegment = ? or BizSegment = '' or BizSegment is null)";
                    sql += " and (EffectiveDate <= ? or EffectiveDate is null) and (pg.StartQuoteDate <= ? or pg.StartQuoteDate is null) and (pg.StopQuoteDate >= ? or pg.StopQuoteDate is null) ";
                    sql += " order by TotalWidthAndHeight, pg.StartQuoteDate DESC, EffectiveDate DESC";

                    // A null bizSegment is sent as an empty string. The same effective-or-current
                    // date is bound three times because each positional placeholder needs its own
                    // parameter.
                    command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@BizSegment", bizSegment ?? string.Empty));
                    command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@EffectiveDate", this.EffectiveOrCurrentDate));
                    command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@StartQuoteDate", this.EffectiveOrCurrentDate));
                    command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@StopQuoteDate", this.EffectiveOrCurrentDate));
                }
                else if (m_eCurrentSchemaVersion >= DBSchemaVersions.AddedEffectiveDateToDimAttrPricing)
                {
                    // Intermediate schema: effective-date filter only, with the newest effective
                    // row first among equal sizes.
                    sql += " and (EffectiveDate <= ? or EffectiveDate is null) ";
                    sql += " order by TotalWidthAndHeight ASC, EffectiveDate DESC";
                    command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@EffectiveDate", this.EffectiveOrCurrentDate));
                }
                else
                {
                    // Oldest schema: order by combined size alone.
                    sql += "order by TotalWidthAndHeight ASC";
                }

                if (m_ProviderType == DataProviderType.SQLite)
                {
                    sql += " LIMIT 1";
                }

                command.CommandText = sql;
                command.Connection = pplusConn;
                command.CommandType = System.Data.CommandType.Text;

                using (IDataReader dr = command.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        AttrValue = dr.GetString(0);
                        // Any hit from this query is reported as RoundedDown.
                        ReturnCode = PricingReturnCodes.RoundedDown;
                    }
                }
            }
            // Stored even when AttrValue is null, so a miss is remembered as well as a hit.
            m_oDimAttrBestFitCache.Add(cacheKey, AttrValue);
            return AttrValue;
        }

        /// <summary>
        /// Mirrors the pricing best-fit chain for attributes, but continues only while ReturnCode
        /// is still NoMatch rather than while the result is null. A stage that sets any other code
        /// therefore stops the chain even if its value is null.
        /// </summary>
        public string LookupDimAttrBestFit(string Code,
                                        string Group,
                                        float Width,
                                        float Height,
                                        ref PricingReturnCodes ReturnCode,
                                        string bizSegment)
        {
            // Non-finite sizes return an empty string with NoMatch before the trace begins.
            if (float.IsNaN(Width) || float.IsNaN(Height) || float.IsInfinity(Width) || float.IsInfinity(Height))
            {
                ReturnCode = PricingReturnCodes.NoMatch;

                return string.Empty;
            }

            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupDimAttrBestFit");
            ReturnCode = PricingReturnCodes.NoMatch;
            // Translation flag required by LookupDimAttrSingle; this method does not read it after
            // the calls.
            bool IsMessageNeedToTranslate = false;
            string AttrValue = this.LookupDimAttrSingle(Code, Group, Width, Height,
                PricingReturnCodes.RoundedExact, bizSegment, false,
                                                        ref ReturnCode, false, ref IsMessageNeedToTranslate);
            if (ReturnCode == PricingReturnCodes.NoMatch)
                AttrValue = this.LookupDimAttrSingle(Code, Group, Width, Height,
                                                        PricingReturnCodes.RoundedUpBySizeRange,
                    bizSegment, false, ref ReturnCode, false, ref IsMessageNeedToTranslate);
            if (ReturnCode == PricingReturnCodes.NoMatch)
            {
                // Only one fallback runs: the total-size match on the newer table, otherwise the
                // old three-query method.
                if (m_bNewDimPricingTable)
                    AttrValue = this.LookupDimAttrBestFitMatch(Code, Group, Width, Height,
                                                                Width + Height,
                        bizSegment, ref ReturnCode);
                else
                    AttrValue = this.LookupDimAttrBestFitOldWay(Code, Group, Width, Height, ref ReturnCode);
            }

            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

            // A null from the last stage reaches the caller as an empty string.
            return AttrValue ?? string.Empty;
        }
        public string LookupDimAttrBestFit(string Code,
                                        string Group,
                                        float Width,
                                        float Height,
                                        ref PricingReturnCodes ReturnCode)
        {
            // Supplies an empty business segment.
            return LookupDimAttrBestFit(Code, Group, Width, Height, ref ReturnCode, string.Empty);
        }
        /// <summary>
        /// String sizes get no finite check. The combined size for the newer match comes from
        /// double.Parse in the current culture, which throws on non-numeric text.
        /// </summary>
        public string LookupDimAttrBestFit(string Code,
                                        string Group,
                                        string Width,
                                        string Height,
                                        ref PricingReturnCodes ReturnCode,
                                        string bizSegment)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupDimAttrBestFit");
            ReturnCode = PricingReturnCodes.NoMatch;
            bool IsMessageNeedToTranslate = false;
            string AttrValue = this.LookupDimAttrSingle(Code, Group, Width, Height,
                PricingReturnCodes.RoundedExact,
                bizSegment, false, ref ReturnCode, false, ref IsMessageNeedToTranslate);
            if (ReturnCode == PricingReturnCodes.NoMatch)
                AttrValue = this.LookupDimAttrSingle(Code, Group, Width, Height, PricingReturnCodes.RoundedUpBySizeRange,
                    bizSegment, false, 
                                                    ref ReturnCode, false, ref IsMessageNeedToTranslate);
            if (ReturnCode == PricingReturnCodes.NoMatch)
            {
                // Parsing happens only when both rounded stages left ReturnCode at NoMatch and the
                // newer table is in use.
                if (m_bNewDimPricingTable)
                    AttrValue = this.LookupDimAttrBestFitMatch(Code, Group, Width, Height,
                                                                double.Parse(Width) + double.Parse(Height),
                        bizSegment, ref ReturnCode);
                else
                    AttrValue = this.LookupDimAttrBestFitOldWay(Code, Group, Width, Height, ref ReturnCode);
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);

            return AttrValue ?? string.Empty;
        }
        public string LookupDimAttrBestFit(string Code,
                                        string Group,
                                        string Width,
                                        string Height,
                                        ref PricingReturnCodes ReturnCode)
        {
            // Supplies an empty business segment.
            return LookupDimAttrBestFit(Code, Group, Width, Height, ref ReturnCode, string.Empty);
        }

        /// <summary>
        /// Runs one rounded query on the older dimpricing layout and returns the first row's price,
        /// width and height, or float.MaxValue in all three when no row matches.
        /// GetRoundTypeOperators supplies the width and height comparison operators for RoundType,
        /// and ByHeight chooses whether height or width sorts first. The query has no row limit,
        /// but only the first row is read.
        /// </summary>
        private void LookupPricingDimBestFitOldWayData<T>(string PriceCode, string PriceGroup, T Width, T Height,
                                                    PricingReturnCodes RoundType, bool ByHeight,
                                                    out float PriceValue, out float WidthValue, out float HeightValue)
        {
            PriceValue = float.MaxValue;
            WidthValue = float.MaxValue;
            HeightValue = float.MaxValue;

            // Build our query line.
            string query = "select price, width, height ";
            query += "from dimpricing ";
            query += "where pricecode = ? and groupid = ? ";
            string widthOp, heightOp;
            DataAccessStatic.GetRoundTypeOperators(RoundType, out widthOp, out heightOp);
            query += "and width " + widthOp + " ? and height " + heightOp + " ? ";
            query += "order by " + (ByHeight ? "height,width" : "width,height");

            using (System.Data.Common.DbCommand command = DBFactory.GetCommand(m_ProviderType, query, pplusConn))
            {
                command.CommandType = CommandType.Text;

                // A blank price code is bound as DBNull.Value instead of the text.
                if (PriceCode.Trim().Length == 0)
                {
                    command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@PriceCode", System.DBNull.Value));
                }
                else
                {
                    command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@PriceCode", this.SafeString(PriceCode)));
                }
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@GroupID", PriceGroup));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Width", Width));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Height", Height));

                using (System.Data.Common.DbDataReader dr = command.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        // Columns are read as doubles and narrowed to float.
                        PriceValue = (float)dr.GetDouble(0);
                        WidthValue = Convert.ToSingle(dr.GetDouble(1));
                        HeightValue = Convert.ToSingle(dr.GetDouble(2));
                    }
                }
            }
        }
        /// <summary>
        /// Runs three rounded queries and keeps the row whose combined offset (row width minus
        /// requested width, plus row height minus requested height) is smallest. Example: for a
        /// 30×50 request, a row of 24×48 scores -8 and a row of 36×60 scores 16, so the first wins.
        /// Ties go first to the second query's row, then the third's, then the first's.
        /// </summary>
        private float? LookupPricingDimBestFitOldWay(string PriceCode,
                                            string PriceGroup,
                                            float Width,
                                            float Height,
                                            ref PricingReturnCodes ReturnCode,
                                            int priceBook)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupPricingDimBestFitOldWay");
            float? retVal = null;
            // Run each of the three queries.
            // Query results for Round Up Width:
            float PriceRU, WidthRU, HeightRU;
            // Round-up query, sorted by height then width.
            this.LookupPricingDimBestFitOldWayData(PriceCode, PriceGroup, Width, Height,
                PricingReturnCodes.RoundedUp, true, out PriceRU, out WidthRU, out HeightRU);

            // Query results for Round Down Height:
            float PriceRDH, WidthRDH, HeightRDH;
            // Round-down query, sorted by width then height.
            this.LookupPricingDimBestFitOldWayData(PriceCode, PriceGroup, Width, Height,
                PricingReturnCodes.RoundedDown, false, out PriceRDH, out WidthRDH, out HeightRDH);

            // Query results for Round Down Width:
            float PriceRDW, WidthRDW, HeightRDW;
            // Round-down query, sorted by height then width.
            this.LookupPricingDimBestFitOldWayData(PriceCode, PriceGroup, Width, Height,
                PricingReturnCodes.RoundedDown, true, out PriceRDW, out WidthRDW, out HeightRDW);

            // Calculate size and distance from designated dims.
            float sizeRducpHW = (WidthRDH - Width) + (HeightRDH - Height);
            // A query that found nothing left float.MaxValue in both sizes. Because float.MaxValue
            // plus float.MaxValue overflows to positive infinity, a missing row can never have the
            // smallest offset.
            float sizeRDWduH = (WidthRDW - Width) + (HeightRDW - Height);
            float sizeRuncpW = (WidthRU - Width) + (HeightRU - Height);

            // Compare and find the closest/invalid fit.
            float invalidFit = float.MaxValue;
            // invalidFit starts at float.MaxValue and only strictly smaller offsets replace it.
            // When all three offsets are infinite it stays there, no branch below matches, and the
            // method returns null with ReturnCode unchanged.
            if (sizeRducpHW < invalidFit)
                invalidFit = sizeRducpHW;
            if (sizeRDWduH < invalidFit)
                invalidFit = sizeRDWduH;
            if (sizeRuncpW < invalidFit)
                invalidFit = sizeRuncpW;

            // Return the price for the closest successful fit.
            if (invalidFit == sizeRducpHW)
            {
                // Checked first, so this row wins any tie.
                retVal = PriceRDH;
                ReturnCode = PricingReturnCodes.RoundedDown;
            }
            else if (invalidFit == sizeRDWduH)
            {
                retVal = PriceRDW;
                ReturnCode = PricingReturnCodes.RoundedDown;
            }
            else if (invalidFit == sizeRuncpW)
            {
                retVal = PriceRU;
                // RoundedUp is reported only when the round-up row alone has the smallest offset.
                ReturnCode = PricingReturnCodes.RoundedUp;
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            // Null means none of the three queries found a row.
            return retVal;
        }
        private float? LookupPricingDimBestFitOldWay(string PriceCode,
                                            string PriceGroup,
                                            string Width,
                                            string Height,
                                            ref PricingReturnCodes ReturnCode,
                                            int priceBook)
        {
            // Same three queries and selection as the float overload, with the sizes bound as
            // text. The offsets parse them with float.Parse in the current culture, so non-numeric
            // text throws here.
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupPricingDimBestFitOldWay");
            float? retVal = null;

            // Run each of the three queries.
            // Query results for Round Up Width:
            float PriceRU, WidthRU, HeightRU;
            this.LookupPricingDimBestFitOldWayData(PriceCode, PriceGroup, Width, Height,
                PricingReturnCodes.RoundedUp, true, out PriceRU, out WidthRU, out HeightRU);

            // Query results for Round Down Height:
            float PriceRDH, WidthRDH, HeightRDH;
            this.LookupPricingDimBestFitOldWayData(PriceCode, PriceGroup, Width, Height,
                PricingReturnCodes.RoundedDown, false, out PriceRDH, out WidthRDH, out HeightRDH);

            // Query results for Round Down Width:
            float PriceRDW, WidthRDW, HeightRDW;
            this.LookupPricingDimBestFitOldWayData(PriceCode, PriceGroup, Width, Height,
                PricingReturnCodes.RoundedDown, true, out PriceRDW, out WidthRDW, out HeightRDW);

            // Calculate size and distance from designated dims.
            float sizeRducpHW = (WidthRDH - float.Parse(Width))
                + (HeightRDH - float.Parse(Height));
            float sizeRDWduH = (WidthRDW - float.Parse(Width))
                + (HeightRDW - float.Parse(Height));
            float sizeRuncpW = (WidthRU - float.Parse(Width))
                + (HeightRU - float.Parse(Height));

            // Compare and find the closest/invalid fit.
            float invalidFit = float.MaxValue;
            if (sizeRducpHW < invalidFit)
                invalidFit = sizeRducpHW;
            if (sizeRDWduH < invalidFit)
                invalidFit = sizeRDWduH;
            if (sizeRuncpW < invalidFit)
                invalidFit = sizeRuncpW;

            // Return the price for the closest successful fit.
            if (invalidFit == sizeRducpHW)
            {
                retVal = PriceRDH;
                ReturnCode = PricingReturnCodes.RoundedDown;
            }
            else if (invalidFit == sizeRDWduH)
            {
                retVal = PriceRDW;
                ReturnCode = PricingReturnCodes.RoundedDown;
            }
            else if (invalidFit == sizeRuncpW)
            {
                retVal = PriceRU;
                ReturnCode = PricingReturnCodes.RoundedUp;
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return retVal;
        }

        /// <summary>
        /// Attribute counterpart of the pricing data query, run on dimattrpricing. It returns the
        /// first row's AttrValue, width and height, or an empty string with float.MaxValue sizes
        /// when nothing matches. RoundType picks the operators and ByHeight the sort order, as in
        /// the pricing version.
        /// </summary>
        private void LookupDimAttrBestFitOldWayData<T>(string Code, string Group, T Width, T Height,
                                                PricingReturnCodes RoundType, bool ByHeight,
                                                out string AttrValue, out float WidthValue, out float HeightValue)
        {
            AttrValue = string.Empty;
            WidthValue = float.MaxValue;
            HeightValue = float.MaxValue;

            string query = "SELECT AttrValue, width, height FROM dimattrpricing ";
            query += "WHERE code = ? AND groupid = ? ";
            string widthOp, heightOp;
            DataAccessStatic.GetRoundTypeOperators(RoundType, out widthOp, out heightOp);
            query += "AND width " + widthOp + " ? AND height " + heightOp + " ? ";
            query += "ORDER BY " + (ByHeight ? "height,width" : "Width,Height");

            using (System.Data.Common.DbCommand command = DBFactory.GetCommand(m_ProviderType, query, pplusConn))
            {
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Code", SafeString(Code)));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@GroupID", Group));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Width", Width));
                command.Parameters.Add(DBFactory.GetParameter(m_ProviderType, "@Height", Height));
                using (System.Data.Common.DbDataReader dr = command.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        // The width and height columns are read as doubles and narrowed to float
                        // for the offset comparison.
                        AttrValue = dr.GetString(0);
                        WidthValue = Convert.ToSingle(dr.GetDouble(1));
                        HeightValue = Convert.ToSingle(dr.GetDouble(2));
                    }
                }
            }
        }


        /// <summary>
        /// Same three-query choice as the pricing old way, but returns the attribute text of the
        /// row with the smallest combined offset. Either round-down row is reported as RoundedDown
        /// and the round-up row as RoundedUp. When no query found a row, it returns null with
        /// ReturnCode unchanged.
        /// </summary>
        private string LookupDimAttrBestFitOldWay(string Code,
                                                string Group,
                                                float Width,
                                                float Height,
                                                ref PricingReturnCodes ReturnCode)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupDimAttrBestFitOldWay");
            string RetVal = null;

            // Run each of the three queries.
            // Query results for Round Up Width:
            string AttrRU;
            float WidthRU, HeightRU;
            this.LookupDimAttrBestFitOldWayData(Code, Group, Width, Height,
                                                PricingReturnCodes.RoundedUp, true,
                                                out AttrRU, out WidthRU, out HeightRU);

            // Query results for Round Down Height:
            string AttrRDH;
            float WidthRDH, HeightRDH;
            this.LookupDimAttrBestFitOldWayData(Code, Group, Width, Height,
                                                PricingReturnCodes.RoundedDown, false,
                                                out AttrRDH, out WidthRDH, out HeightRDH);

            // Query results for Round Down Width:
            string AttrRDW;
            float WidthRDW, HeightRDW;
            this.LookupDimAttrBestFitOldWayData(Code, Group, Width, Height,
                                                PricingReturnCodes.RoundedDown, true,
                                                out AttrRDW, out WidthRDW, out HeightRDW);

            // Calculate size and distance from designated dims.
            float sizeRducpHW = (WidthRDH - Width) + (HeightRDH - Height);
            // A missing row has float.MaxValue sizes and so an infinite offset, which never
            // becomes the smallest.
            float sizeRDWduH = (WidthRDW - Width) + (HeightRDW - Height);
            float sizeRuncpW = (WidthRU - Width) + (HeightRU - Height);

            // Compare and find the closest/invalid fit.
            float invalidFit = float.MaxValue;
            if (sizeRducpHW < invalidFit)
                invalidFit = sizeRducpHW;
            if (sizeRDWduH < invalidFit)
                invalidFit = sizeRDWduH;
            if (sizeRuncpW < invalidFit)
                invalidFit = sizeRuncpW;

            // Return the price for the closest successful fit.
            if (invalidFit == sizeRducpHW)
            {
                RetVal = AttrRDH;
                ReturnCode = PricingReturnCodes.RoundedDown;
            }
            else if (invalidFit == sizeRDWduH)
            {
                RetVal = AttrRDW;
                ReturnCode = PricingReturnCodes.RoundedDown;
            }
            else if (invalidFit == sizeRuncpW)
            {
                RetVal = AttrRU;
                ReturnCode = PricingReturnCodes.RoundedUp;
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return RetVal;
        }
        private string LookupDimAttrBestFitOldWay(string Code, string Group, string Width,
                                                string Height, ref PricingReturnCodes ReturnCode)
        {
            // String-size counterpart; the offsets parse the sizes with float.Parse in the current
            // culture.
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LookupDimAttrBestFitOldWay");
            string RetVal = null;

            // Run each of the three queries.
            // Query results for Round Up Width:
            string AttrRU;
            float WidthRU, HeightRU;
            this.LookupDimAttrBestFitOldWayData(Code, Group, Width, Height,
                                                PricingReturnCodes.RoundedUp, true,
                                                out AttrRU, out WidthRU, out HeightRU);

            // Query results for Round Down Height:
            string AttrRDH;
            float WidthRDH, HeightRDH;
            this.LookupDimAttrBestFitOldWayData(Code, Group, Width, Height,
                                                PricingReturnCodes.RoundedDown, false,
                                                out AttrRDH, out WidthRDH, out HeightRDH);

            // Query results for Round Down Width:
            string AttrRDW;
            float WidthRDW, HeightRDW;
            this.LookupDimAttrBestFitOldWayData(Code, Group, Width, Height,
                                                PricingReturnCodes.RoundedDown, true,
                                                out AttrRDW, out WidthRDW, out HeightRDW);

            // Calculate size and distance from designated dims.
            float sizeRducpHW = (WidthRDH - float.Parse(Width))
                + (HeightRDH - float.Parse(Height));
            float sizeRDWduH = (WidthRDW - float.Parse(Width))
                + (HeightRDW - float.Parse(Height));
            float sizeRuncpW = (WidthRU - float.Parse(Width))
                + (HeightRU - float.Parse(Height));

            // Compare and find the closest/invalid fit.
            float invalidFit = float.MaxValue;
            if (sizeRducpHW < invalidFit)
                invalidFit = sizeRducpHW;
            if (sizeRDWduH < invalidFit)
                invalidFit = sizeRDWduH;
            if (sizeRuncpW < invalidFit)
                invalidFit = sizeRuncpW;

            // Return the price for the closest successful fit.
            if (invalidFit == sizeRducpHW)
            {
                RetVal = AttrRDH;
                ReturnCode = PricingReturnCodes.RoundedDown;
            }
            else if (invalidFit == sizeRDWduH)
            {
                RetVal = AttrRDW;
                ReturnCode = PricingReturnCodes.RoundedDown;
            }
            else if (invalidFit == sizeRuncpW)
            {
                RetVal = AttrRU;
                ReturnCode = PricingReturnCodes.RoundedUp;
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return RetVal;
        }

        /// <summary>
        /// Lookup extended attribute with rounding.
        /// </summary>
        /// <param name="Code">Attribute Code</param>
        /// <param name="Group">Attribute Group</param>
        /// <param name="Width">Width</param>
        /// <param name="Height">Height</param>
        /// <returns>Attribute Value</returns>
        public string LookupDimAttr(string Code,
                                    string Group,
                                    string Width,
                                    string Height,
                                    ref PricingReturnCodes ReturnCode,
                                    RoundFirst roundFirst,
                                    string bizSegment)
        {
            bool IsMessageNeedToTranslate = false;
            // Delegates to LookupDimAttrShared with the translation argument false. ReturnCode is
            // forwarded as an out argument, so any value the caller stored in it beforehand is
            // replaced.
            return this.LookupDimAttrShared(Code, Group, Width, Height, out ReturnCode, roundFirst, bizSegment, false, ref IsMessageNeedToTranslate);
        }

        public string LookupDimAttr(string Code,
                                   string Group,
                                   string Width,
                                   string Height,
                                   ref PricingReturnCodes ReturnCode,
                                   RoundFirst roundFirst,
                                   string bizSegment,
                                   bool IsMessageNeedToTranslate)
        {
            bool isMsgTranslationRequired = false;
            // Forwards the caller's IsMessageNeedToTranslate as the trailing argument. The by-ref
            // flag the shared method receives is a local, so anything it writes there is
            // discarded.
            return this.LookupDimAttrShared(Code, Group, Width, Height, out ReturnCode, roundFirst, bizSegment, false, ref isMsgTranslationRequired, IsMessageNeedToTranslate);
        }
        #endregion
    }
}
