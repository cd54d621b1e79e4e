/*
 * Finds dimensional and flat prices, dimensional attribute values and limitation messages for a
 * product in the remote database. A dimensional price tries each rounding mode from
 * DataAccessStatic.DetermineRoundingOrderOfPrecedence in turn, and each try is one TOP 1 query
 * whose joins, filters and sort order depend on m_eCurrentSchemaVersion. A lookup that finds
 * nothing returns the sentinel price 999999. Attribute lookups made without the limitation check
 * are cached in m_oDimAttrSingleCache and m_oDimAttrSingleIDCache, keyed on all their inputs.
 * Interpolated pricing calls four stored procedures for the grid points around the requested size
 * and blends their prices linearly. The string-dimension LookupPricingDim and LookupPricingNonDim
 * serialize on m_sLocker and open one connection per call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.Data
{
	/// <summary>
	/// This class implements IAppDataAccess allowing access to a remote database.
	/// </summary>
	public partial class RemoteDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
	{
		/// <summary>
		/// Looks up a limitation from the given table or group ID and returns it as a message.
		/// 
		/// All parameters are the same as the LookupDimAttr for the same scenario EXCEPT IsMessageNeedToTranslate
		/// if that is specified, the translated message will be returned
		/// </summary>
		public string LookupLimitationDimAttr(string TableName, string GroupID, float Width, float Height,
												 PricingReturnCodes ReturnCode, RoundFirst roundFirst,
												 bool IsMessageNeedToTranslate)
		{
			// Any NaN or infinite dimension yields an empty message without touching the database.
			if (Single.IsNaN(Width)
				| Single.IsNaN(Height)
				| Single.IsInfinity(Width)
				| Single.IsInfinity(Height))
			{
				return string.Empty;
			}

			bool bIsLimitation = false;
			string sResult = string.Empty;
			string sLimPrefix;

			StringBuilder sb = new StringBuilder();
			// LookupDimAttr takes the code by reference, so it gets a local copy; any change it
			// makes is not passed back to this method's caller.
			PricingReturnCodes temp = ReturnCode;
			// Dimensions are formatted with the invariant culture. bIsLimitation is passed by
			// reference and read below to decide whether any message comes back at all.
			sLimPrefix = LookupDimAttr(TableName, GroupID, Width.ToString(System.Globalization.CultureInfo.InvariantCulture),
				Height.ToString(System.Globalization.CultureInfo.InvariantCulture), ref temp, roundFirst, "0", true, ref bIsLimitation);

			// Strips every bracketed tag and keeps the text outside them, so "Max [W]120[W] in"
			// becomes "Max 120 in"; the number between a tag pair stays in the plain message.
			if (sLimPrefix.Length > 0)
			{
				var charArray = sLimPrefix.ToCharArray();
				bool insideBrackets = false;
				foreach (char ch in charArray)
				{
					if (ch == '[')
					{
						insideBrackets = true;
					}
					else if (ch == ']')
					{
						insideBrackets = false;
					}
					else if (!insideBrackets)
					{
						sb.Append(ch);
					}
				}

				// Only a value flagged as a limitation produces a message; otherwise the empty
				// sResult is returned.
				if (bIsLimitation)
				{
					// Translation is attempted only when the stripped text is non-empty and the
					// caller asked for it; otherwise the stripped text is returned as is.
					if (!string.IsNullOrEmpty(sb.ToString()) & IsMessageNeedToTranslate)
					{
						// "No valid" messages are translated whole, tags included, under the
						// negated group ID as key (GroupID "42" gives "-42"); int.Parse throws if
						// GroupID is not an integer.
						if (sLimPrefix.IndexOf("No valid") > -1)
						{
							return DataAccessStatic.Translate(sLimPrefix, TranslationTables.ProductGroupMessages,
								(-int.Parse(GroupID)).ToString(), "AttrValue", m_bEnableTranslator, m_oTranslator);
						}

						string sTrans = DataAccessStatic.Translate(sb.ToString(), TranslationTables.ProductGroupMessages, 
							GroupID, "AttrValue", m_bEnableTranslator, m_oTranslator);

						// A translation equal to the stripped text means nothing was translated,
						// and the stripped text is returned below; otherwise the numbers are put
						// back into the translation.
						if (sTrans != sb.ToString())
						{
							string sCurVal = string.Empty;

							//now if we can get translateable limitation values, do that
							System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(sLimPrefix, @"(?<=\[)[^]]*(?=\])");

							// Each tag is expected to enclose its number as a pair, as in
							// [W]120[W], so the regex yields "W" twice in a row; sCurVal skips the
							// second match of a pair.
							foreach (System.Text.RegularExpressions.Match match in matches)
							{
								if (sCurVal != match.Value)
								{
									sCurVal = match.Value;
									string sMatch = '[' + match.Value + ']';

									// The number sits between the first occurrence of the tag and
									// the next one. For "Max [W]120[W] in", iStartPos points just
									// after the first "[W]", iEndPos at the second, and the
									// substring "120" parses as 120.
									int iStartPos = sLimPrefix.IndexOf(sMatch, 0) + sMatch.Length;
									int iEndPos = sLimPrefix.IndexOf(sMatch, iStartPos);
									float fTemp = float.Parse(sLimPrefix.Substring(iStartPos, iEndPos - iStartPos), System.Globalization.CultureInfo.InvariantCulture);

									// Every copy of the tag in the translated text is replaced
									// with the number, formatted with the current culture, so 1.5
									// may appear as "1,5"; a translation without the tag is left
									// unchanged.
									sTrans = sTrans.Replace(sMatch, fTemp.ToString());
								}
							}

							return sTrans;
						}
					}
					return sb.ToString();
				}
			}
			return sResult;
		}

		/// <summary>
		/// Runs one TOP 1 dimpricing query for a single rounding mode. On a hit it sets ReturnCode
		/// to that mode; on a miss it returns null and leaves ReturnCode untouched.
		/// </summary>
		float? LookupPricingDimSingle<T>(SqlConnection pplusConn, string PriceCode, string PriceGroup, T Width, T Height, PricingReturnCodes RoundType, int priceBook, string bizSegment, bool ByHeight, ref PricingReturnCodes ReturnCode)
		{
			using (SqlCommand dbCmd = new SqlCommand())
			{

				string cmdSQL = "SELECT TOP 1 price FROM dimpricing WITH (NOLOCK) ";

				// The productgroups join is needed by the pg.StartQuoteDate and pg.StopQuoteDate
				// filters that are added only for the same schema versions.
				if (m_eCurrentSchemaVersion >= DBSchemaVersions.ProductGroupSupport_20101021)
				{
					cmdSQL += "LEFT OUTER JOIN productgroups pg WITH (NOLOCK) ON pg.id = ProdGroupID ";
				}

				cmdSQL += "WHERE pricecode = @PriceCode AND groupid = @GroupID ";

				string srou;
				string gro;

				DataAccessStatic.GetRoundTypeOperators(RoundType, out srou, out gro);

				// GetRoundTypeOperators supplies the SQL comparison operators for width and height
				// according to the rounding mode, so one query shape serves every mode.
				cmdSQL += "AND width " + srou + " @Width AND height " + gro + " @Height ";

				dbCmd.Parameters.Add("@PriceCode", m_eCurrentSchemaVersion >= DBSchemaVersions.FourByteString ? SqlDbType.NVarChar : SqlDbType.VarChar);
				dbCmd.Parameters.Add("@GroupID", SqlDbType.Int);
				dbCmd.Parameters.Add("@Width", SqlDbType.Float);
				dbCmd.Parameters.Add("@Height", SqlDbType.Float);

				if (m_eCurrentSchemaVersion >= DBSchemaVersions.PriceBook_25)
				{
					// Rows with a NULL or 0 PriceBook apply to every price book.
					cmdSQL += "AND (PriceBook IS NULL OR PriceBook = 0 OR PriceBook = @PriceBook) ";
					dbCmd.Parameters.AddWithValue("@PriceBook", priceBook);
				}

				#region  Order by
				var strSortOrder = string.Empty;
				// Only ExactDimNotFound gets no dimension sort. The other modes sort ascending on
				// the dimension chosen by ByHeight, then on the other one, so TOP 1 takes the
				// lowest qualifying size.
				if (RoundType != PricingReturnCodes.ExactDimNotFound) // then we need additional order info
				{
					strSortOrder = ByHeight ? "Height,Width" : "Width,Height";
				}

				if (m_eCurrentSchemaVersion >= DBSchemaVersions.ProductGroupSupport_20101021)
				{
					// Rows with a blank or NULL BizSegment match any segment. The date filters
					// keep rows effective at EffectiveOrCurrentDate and inside the product group's
					// quote window.
					cmdSQL += " and (BizSegment = @BizSegment or BizSegment = '' or BizSegment is null)";
					cmdSQL += " and (EffectiveDate <= @EffectiveDate or EffectiveDate is null) and (pg.StartQuoteDate <= @EffectiveDate or pg.StartQuoteDate is null) and (pg.StopQuoteDate >= @EffectiveDate or pg.StopQuoteDate is null) ";

					// The date sort is appended after any dimension sort, for example
					// "Width,Height,pg.StartQuoteDate DESC, EffectiveDate DESC", so the newest row
					// wins only among rows of the same size.
					if (!string.IsNullOrEmpty(strSortOrder)) { strSortOrder = strSortOrder + ","; }
					strSortOrder = strSortOrder + "pg.StartQuoteDate DESC, EffectiveDate DESC";

					dbCmd.Parameters.AddWithValue("@BizSegment", bizSegment ?? string.Empty);
					dbCmd.Parameters.Add(new SqlParameter("@EffectiveDate", EffectiveOrCurrentDate));
				}
				else if (m_eCurrentSchemaVersion >= DBSchemaVersions.FirstVersion)
				{
					cmdSQL += " and (EffectiveDate <= @EffectiveDate or EffectiveDate is null) ";

					if (!string.IsNullOrEmpty(strSortOrder)) { strSortOrder = strSortOrder + ","; }
					strSortOrder = strSortOrder + "EffectiveDate DESC";

					dbCmd.Parameters.Add(new SqlParameter("@EffectiveDate", EffectiveOrCurrentDate));
				}

				// On the oldest schema with ExactDimNotFound there is no ORDER BY, so any matching
				// row may be the one returned.
				if (!string.IsNullOrEmpty(strSortOrder))
				{
					cmdSQL = cmdSQL + " ORDER BY " + strSortOrder;
				}
				#endregion ORDER BY

				dbCmd.Connection = pplusConn;
				dbCmd.CommandText = cmdSQL;
				dbCmd.CommandType = CommandType.Text;

				// A blank or whitespace code is sent as database NULL rather than an empty string;
				// a null PriceCode throws at Trim.
				if (PriceCode.Trim().Length == 0)
				{
					dbCmd.Parameters["@PriceCode"].Value = DBNull.Value;
				}
				else
				{
					dbCmd.Parameters["@PriceCode"].Value = SafeString(PriceCode);
				}
				// PriceGroup is a string assigned to an Int parameter, so it must hold an integer
				// when the command runs.
				dbCmd.Parameters["@GroupID"].Value = PriceGroup;
				dbCmd.Parameters["@Width"].Value = Width;
				dbCmd.Parameters["@Height"].Value = Height;

				float? result = null;
				using (SqlDataReader readerObj = dbCmd.ExecuteReader())
				{
					if (readerObj.Read())
					{
						// GetDouble expects the price column to be SQL float; the value is
						// narrowed to float.
						result = (float)readerObj.GetDouble(0);
						ReturnCode = RoundType;
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Picks the row with the smallest TotalWidthAndHeight that is at least as large as the
		/// request in width, height and total, and reports BestFitMatchFound when one is found.
		/// </summary>
		float? LookupPricingDimBestFitMatch<T, U>(SqlConnection pplusConn, string PriceCode, string PriceGroup, T Width, T Height, U TotalDimensions, int priceBook, string bizSegment, ref PricingReturnCodes ReturnCode)
		{
			using (SqlCommand dbCmd = new SqlCommand())
			{

				string cmdSQL = "select top 1 price ";
				cmdSQL += "from dimpricing  with (NOLOCK)  ";

				if (m_eCurrentSchemaVersion >= DBSchemaVersions.ProductGroupSupport_20101021)
				{
					cmdSQL += "left outer join productgroups pg with (NOLOCK) on pg.id = ProdGroupID ";
				}

				cmdSQL += "where pricecode = @PriceCode and groupid = @GroupID ";
				cmdSQL += "and width >= @Width and height >= @Height ";
				cmdSQL += "and TotalWidthAndHeight >= @TotalWidthAndHeight ";

				dbCmd.Parameters.Add("@PriceCode", m_eCurrentSchemaVersion >= DBSchemaVersions.FourByteString ? SqlDbType.NVarChar : SqlDbType.VarChar);
				dbCmd.Parameters.Add("@GroupID", SqlDbType.Int);
				dbCmd.Parameters.Add("@Width", SqlDbType.Float);
				dbCmd.Parameters.Add("@Height", SqlDbType.Float);
				dbCmd.Parameters.Add("@TotalWidthAndHeight", SqlDbType.Float);

				if (m_eCurrentSchemaVersion >= DBSchemaVersions.PriceBook_25)
				{
					cmdSQL += "AND (PriceBook IS NULL OR PriceBook = 0 OR PriceBook = @PriceBook) ";
					dbCmd.Parameters.AddWithValue("@PriceBook", priceBook);
				}

				if (m_eCurrentSchemaVersion >= DBSchemaVersions.ProductGroupSupport_20101021)
				{
					cmdSQL += " and (BizSegment = @BizSegment or BizSegment = '' or BizSegment is null)";
					cmdSQL += " and (EffectiveDate <= @EffectiveDate or EffectiveDate is null) and (pg.StartQuoteDate <= @EffectiveDate or pg.StartQuoteDate is null) and (pg.StopQuoteDate >= @EffectiveDate or pg.StopQuoteDate is null) ";
					// TotalWidthAndHeight sorts first, so the smallest qualifying size wins, and
					// the dates only break ties between rows of that size.
					cmdSQL += " order by TotalWidthAndHeight ASC, pg.StartQuoteDate DESC, EffectiveDate DESC";
					dbCmd.Parameters.AddWithValue("@BizSegment", bizSegment ?? string.Empty);
					dbCmd.Parameters.Add(new SqlParameter("@EffectiveDate", EffectiveOrCurrentDate));
				}
				else if (m_eCurrentSchemaVersion >= DBSchemaVersions.FirstVersion)
				{
					cmdSQL += " and (EffectiveDate <= @EffectiveDate or EffectiveDate is null) ";
					cmdSQL += " order by TotalWidthAndHeight ASC, EffectiveDate DESC";
					dbCmd.Parameters.Add(new SqlParameter("@EffectiveDate", EffectiveOrCurrentDate));
				}
				else
				{
					// Below FirstVersion the WHERE text ends with a space from the earlier
					// fragment, so no leading space is needed here.
					cmdSQL += "order by TotalWidthAndHeight ASC";
				}

				dbCmd.CommandText = cmdSQL;
				dbCmd.Connection = pplusConn;
				dbCmd.CommandType = CommandType.Text;

				if (PriceCode.Trim().Length == 0)
				{
					dbCmd.Parameters["@PriceCode"].Value = DBNull.Value;
				}
				else
				{
					dbCmd.Parameters["@PriceCode"].Value = SafeString(PriceCode);
				}
				dbCmd.Parameters["@GroupID"].Value = PriceGroup;
				dbCmd.Parameters["@Width"].Value = Width;
				dbCmd.Parameters["@Height"].Value = Height;
				dbCmd.Parameters["@TotalWidthAndHeight"].Value = TotalDimensions;

				float? result = null;
				using (SqlDataReader readerObj = dbCmd.ExecuteReader())
				{
					if (readerObj.Read())
					{
						result = (float)readerObj.GetDouble(0);
						ReturnCode = PricingReturnCodes.BestFitMatchFound;
					}
				}

				return result;
			}
		}

		public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height,
										   ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, int priceBook, string bizSegment)
		{
			// The lock serializes every string-dimension dimensional lookup on this instance,
			// including the float overloads that delegate here.
			lock (m_sLocker)
			{
				float? ret = null;
				// NoPricingFound is set before the loop, and LookupPricingDimSingle changes it
				// only on a hit, so a complete miss reports NoPricingFound.
				ReturnCode = PricingReturnCodes.NoPricingFound;

				bool ByHeight;
				PricingReturnCodes[] rndOrder;
				// rndOrder lists the rounding modes in the order to try for roundFirst; ByHeight
				// decides which dimension leads the sort in each query.
				DataAccessStatic.DetermineRoundingOrderOfPrecedence(roundFirst, out  rndOrder, out  ByHeight);

				using (SqlConnection pplusConn = GetSQLConnection())
				{
					// All modes share one connection, and the first mode that returns a price ends
					// the search.
					foreach (PricingReturnCodes retCode in rndOrder)
					{
						//loop through each of the rounding orderings
						//and if we find the price, get outta here
						ret = LookupPricingDimSingle(pplusConn, PriceCode, PriceGroup, Width, Height, retCode,
													 priceBook, bizSegment, ByHeight, ref ReturnCode);
						if (ret != null && ret.HasValue)
						{
							break;
						}
					}
				}

				//if nothing is returned set it to a crazy high price
				return ret == null || !ret.HasValue ? 999999 : ret.Value;
			}
		}
		public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height,
										   ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, int priceBook)
		{
			// The shorter overloads fill in an empty bizSegment, price book 0 and
			// default(RoundFirst), and all end in the eight-argument string overload.
			return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, roundFirst, priceBook, string.Empty);
		}
		public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height,
										   ref PricingReturnCodes ReturnCode, RoundFirst roundFirst)
		{
			return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, roundFirst, 0);
		}
		public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height,
										   ref PricingReturnCodes ReturnCode, int priceBook, string bizSegment)
		{
			return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, default(RoundFirst), priceBook, bizSegment);
		}
		public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height,
										   ref PricingReturnCodes ReturnCode, int priceBook)
		{
			return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, default(RoundFirst), priceBook);
		}
		public float LookupPricingDim(string PriceCode, string PriceGroup, string Width, string Height,
										   ref PricingReturnCodes ReturnCode)
		{
			return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, default(RoundFirst), 0);
		}

		public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height,
										   ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, int priceBook, string bizSegment)
		{
			// Matches the string overload's miss result without querying: NoPricingFound and the
			// 999999 sentinel.
			if (Single.IsNaN(Width)
				| Single.IsNaN(Height)
				| Single.IsInfinity(Width)
				| Single.IsInfinity(Height))
			{
				ReturnCode = PricingReturnCodes.NoPricingFound;
				return 999999f;
			}

			// "R" round-trip formatting keeps the full float precision in the string; it uses the
			// current culture.
			return LookupPricingDim(PriceCode, PriceGroup, Width.ToString("R"), Height.ToString("R"), ref ReturnCode, roundFirst, priceBook, bizSegment);
		}
		public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height,
										   ref PricingReturnCodes ReturnCode, RoundFirst roundFirst, int priceBook)
		{
			return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, roundFirst, priceBook, string.Empty);
		}
		public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height,
										   ref PricingReturnCodes ReturnCode, RoundFirst roundFirst)
		{
			return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, roundFirst, 0);
		}
		public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height,
										   ref PricingReturnCodes ReturnCode, int priceBook, string bizSegment)
		{
			return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, default(RoundFirst), priceBook, bizSegment);
		}
		public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height,
										   ref PricingReturnCodes ReturnCode, int priceBook)
		{
			return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, default(RoundFirst), priceBook);
		}
		public float LookupPricingDim(string PriceCode, string PriceGroup, float Width, float Height,
										   ref PricingReturnCodes ReturnCode)
		{
			return LookupPricingDim(PriceCode, PriceGroup, Width, Height, ref ReturnCode, default(RoundFirst), 0);
		}

		/// <summary>
		/// Looks up a Dimensional Attr by Code and Group.
		/// </summary>
		/// <param name="CheckForLimitation"> will only return values flagged as a limitation</param>
		/// <param name="IsLimitation">OUT: will return true if the value is a limitation</param>
		/// <remarks>
		/// This seam between this method and LookupDimAttr(string TableName, string GroupID) exists to allow development of
		/// new features in pplus without disturbing others (Often because solution changes require stored procedure changes).
		/// There is no way to abstractly determine which version of a method to execute, hence hard-coding the version choice in LookupDimAttr.
		/// </remarks>
		string LookupDimAttrSingle<T>(SqlConnection pplusConn, string Code, string Group, T Width, T Height,
										   PricingReturnCodes RoundType, string bizSegment, bool ByHeight, ref PricingReturnCodes ReturnCode,
										   bool CheckForLimitation, ref bool IsLimitation)
		{
			// Calls the ID-returning overload and discards the ID.
			var tempID = Guid.Empty;
			return LookupDimAttrSingle(pplusConn, Code, Group, Width, Height, RoundType, bizSegment, ByHeight, ref ReturnCode, CheckForLimitation, ref IsLimitation, ref tempID);
		}
		/// <summary>
		/// Looks up a Dimensional Attr by Code and Group and returns the DimAttrPricing ID.
		/// </summary>
		/// <param name="CheckForLimitation"> will only return values flagged as a limitation</param>
		/// <param name="IsLimitation">OUT: will return true if the value is a limitation</param>
		/// <param name="ID">OUT: will return the Attribute's Id</param>
		/// <remarks>
		/// This seam between this method and LookupDimAttr(string TableName, string GroupID) exists to allow development of
		/// new features in pplus without disturbing others (Often because solution changes require stored procedure changes).
		/// There is no way to abstractly determine which version of a method to execute, hence hard-coding the version choice in LookupDimAttr.
		/// </remarks>
		string LookupDimAttrSingle<T>(SqlConnection pplusConn, string Code, string Group, T Width, T Height,
										   PricingReturnCodes RoundType, string bizSegment, bool ByHeight, ref PricingReturnCodes ReturnCode,
										   bool CheckForLimitation, ref bool IsLimitation, ref Guid ID)
		{
			string result = null;

			// The key joins every input that affects the query, for example "A | 5 | 36 | 48 |
			// <round type> |  | False"; Width and Height use their type's default ToString.
			string cacheKey = Code + " | " + Group + " | " + Width + " | " + Height + " | " + RoundType + " | " + bizSegment + " | " + ByHeight;

			// Limitation queries skip the cache both ways, because they must also read fldDesc and
			// set IsLimitation, which the cache does not hold.
			if (!CheckForLimitation && m_oDimAttrSingleCache.ContainsKey(cacheKey))
			{
				result = m_oDimAttrSingleCache[cacheKey];
				if (m_oDimAttrSingleIDCache.ContainsKey(cacheKey))
				{
					ID = m_oDimAttrSingleIDCache[cacheKey];
				}

				// A cached null records an earlier miss; it is returned without a query, and
				// ReturnCode stays unchanged as on a live miss.
				if (!(result is null))
				{
					ReturnCode = RoundType;
				}

				return result;
			}

			using (var dbCmd = new SqlCommand())
			{
				string cmdSQL;
				if (CheckForLimitation)
				{
					// fldDesc is selected only for limitation queries, because only they read it.
					cmdSQL = "SELECT TOP 1 AttrValue, fldDesc, DimAttrPricing.ID FROM DimAttrPricing WITH (NOLOCK) ";
				}
				else
				{
					cmdSQL = "SELECT TOP 1 AttrValue, DimAttrPricing.ID FROM DimAttrPricing WITH (NOLOCK) ";
				}

				if (m_eCurrentSchemaVersion >= DBSchemaVersions.ProductGroupSupport_20101021)
				{
					cmdSQL += "LEFT OUTER JOIN productgroups pg WITH (NOLOCK) ON pg.id = ProdGroupID ";
				}

				cmdSQL += "WHERE code = @Code AND groupid = @GroupID ";

				dbCmd.Parameters.Add("@Code", m_eCurrentSchemaVersion >= DBSchemaVersions.FourByteString
					? SqlDbType.NVarChar : SqlDbType.VarChar).Value = Code;
				dbCmd.Parameters.AddWithValue("@GroupID", Group);

				string oper;
				string roundingOperator;

				DataAccessStatic.GetRoundTypeOperators(RoundType, out oper, out roundingOperator);

				// Dimensions are sent as strings through AddWithValue; float values use the
				// invariant culture, and any other T uses its own ToString.
				var dimensionWidthTypeIsFloat = Width is float;
				var dimensionHeightTypeIsFloat = Height is float;

				// We need to handle the float type values specifically here due to the way that the SQL query breaks
				// when there is a lack of a leading 0 on the float values we are utilizing here.
				string roundingWidthValue = dimensionWidthTypeIsFloat
					? Convert.ToSingle(Width).ToString(CultureInfo.InvariantCulture) : Width.ToString();
				string roundingHeightValue = dimensionHeightTypeIsFloat
					? Convert.ToSingle(Height).ToString(CultureInfo.InvariantCulture) : Height.ToString();

				cmdSQL += "AND width " + oper + " @Width AND height " + roundingOperator + " @Height ";
				dbCmd.Parameters.AddWithValue("@Width", roundingWidthValue);
				dbCmd.Parameters.AddWithValue("@Height", roundingHeightValue);

				// Unlike the pricing query, this one always sorts by the dimensions first,
				// whatever the rounding mode.
				string strSortOrder = ByHeight ? "Height,Width" : "Width,Height";

				if (m_eCurrentSchemaVersion >= DBSchemaVersions.ProductGroupSupport_20101021)
				{
					cmdSQL += " and (BizSegment = @BizSegment or BizSegment = '' or BizSegment is null)";
					cmdSQL += " and (EffectiveDate <= @EffectiveDate or EffectiveDate is null) and (pg.StartQuoteDate <= @EffectiveDate or pg.StartQuoteDate is null) and (pg.StopQuoteDate >= @EffectiveDate or pg.StopQuoteDate is null) ";
					strSortOrder += ",pg.StartQuoteDate DESC,EffectiveDate DESC";
					dbCmd.Parameters.AddWithValue("@BizSegment", bizSegment ?? string.Empty);
					dbCmd.Parameters.Add(new SqlParameter("@EffectiveDate", EffectiveOrCurrentDate));
				}
				else if (m_eCurrentSchemaVersion >= DBSchemaVersions.FirstVersion)
				{
					cmdSQL += " and (EffectiveDate <= @EffectiveDate or EffectiveDate is null) ";
					strSortOrder += ",EffectiveDate DESC";
					dbCmd.Parameters.Add(new SqlParameter("@EffectiveDate", EffectiveOrCurrentDate));
				}
				cmdSQL += "ORDER BY " + strSortOrder;


				dbCmd.CommandText = cmdSQL;
				dbCmd.Connection = pplusConn;
				dbCmd.CommandType = CommandType.Text;
				using (SqlDataReader readerObj = dbCmd.ExecuteReader())
				{
					//After we read the reader we are still binded to the db so we need to send these values back in out variables

					if (readerObj.Read())
					{
						ReturnCode = RoundType;
						// ReturnCode is set only when a row is read; GetString expects AttrValue
						// to be a non-null string.
						result = readerObj.GetString(0);
						if (CheckForLimitation)
						{
							IsLimitation = readerObj["fldDesc"].ToString() == "Limitation";
						}
						// ID must be a uniqueidentifier column; on a miss ID keeps the caller's
						// value, which the wrapper above sets to Guid.Empty.
						ID = (Guid)readerObj["ID"];
					}
				}
				
				// Only cache the results of the lookup if it is not a limitation query.
				if (!CheckForLimitation)
				{
					// Misses are cached too, with a null result and the ID as passed in, so the
					// same miss is not queried again.
					m_oDimAttrSingleCache.Add(cacheKey, result);
					m_oDimAttrSingleIDCache.Add(cacheKey, ID);
				}

				return result;
			}
		}

		public float LookupPricingNonDim(string PriceCode, string PriceGroup, int priceBook, string bizSegment)
		{
			// Shares m_sLocker with the dimensional lookup, so the two never run at once on this
			// instance.
			lock (m_sLocker)
			{
				using (SqlConnection pplusConn = GetSQLConnection())
				{
					// The shared helper runs the query on this instance's connection and schema
					// version at EffectiveOrCurrentDate.
					return DataAccessStatic.LookupPricingNonDim(pplusConn, true, null, m_eCurrentSchemaVersion, PriceCode,
														 PriceGroup, priceBook, bizSegment, EffectiveOrCurrentDate);
				}
			}
		}
		public float LookupPricingNonDim(string PriceCode, string PriceGroup, int priceBook)
		{
			// Shorter overloads default to an empty bizSegment and price book 0.
			return LookupPricingNonDim(PriceCode, PriceGroup, priceBook, string.Empty);
		}
		public float LookupPricingNonDim(string PriceCode, string PriceGroup)
		{
			return LookupPricingNonDim(PriceCode, PriceGroup, 0);
		}

		/// <summary>
		/// This search will try to get you an exact match as best it can, failing that it will interpolate between
		/// the surrounding dimensions found by 4 stored procedure calls to get your dim pricing.
		/// 
		/// Note: This is now called for all dimlive products, were it was previously only called for dimlive vendor lated products.
		/// </summary>
		public float LookupPricingDimInterpolation(string PriceCode, int PriceGroup, float Width, float Height, int priceBook, EdgeInterpolation edgeInterpolation)
		{
			return LookupPricingDimInterpolation(PriceCode, PriceGroup, Width, Height, priceBook, string.Empty, edgeInterpolation);
		}

		/// <summary>
		/// This search will try to get you an exact match as best it can, failing that it will interpolate between
		/// the surrounding dimensions found by 4 stored procedure calls to get your dim pricing.
		/// 
		/// Note: This is now called for all dimlive products, were it was previously only called for dimlive vendor lated products.
		/// </summary>
		public float LookupPricingDimInterpolation(string PriceCode, int PriceGroup, float Width,
														float Height, int priceBook, string bizSegment, EdgeInterpolation edgeInterpolation)
		{
			// NaN or infinite sizes return the 999999 sentinel without querying.
			if (Single.IsNaN(Width)
				| Single.IsNaN(Height)
				| Single.IsInfinity(Width)
				| Single.IsInfinity(Height))
			{
				return 999999f;
			}

			// Every corner price starts at the sentinel, and the bounds start at the opposite
			// extremes, so the first Math.Max or Math.Min takes the value read from the database.
			var result = 999999f;

			// flags for which of the queries failed.
			var q2Failed = false;
			var q3Failed = false;

			var maxPriceMinW = 999999f;
			var minPriceMinW = 999999f;
			var priceMinWMaxH = 999999f;
			var maxPriceMinWMinH = 999999f;
			var maxW = float.MinValue;
			var minW = float.MaxValue;
			var minH = float.MaxValue;
			var maxH = float.MinValue;

			using (SqlConnection sqlConn = GetSQLConnection())
			{
				using (var cmd = new SqlCommand())
				{
					cmd.Connection = sqlConn;
					cmd.CommandText = "DimPriceInterpolateMaxWMaxH";
					cmd.CommandType = CommandType.StoredProcedure;
					// One command is reused for all four procedures; only CommandText changes, so
					// every procedure receives the same parameter set.
					cmd.Parameters.AddWithValue("@PriceCode", PriceCode.Trim().Length == 0 ? null : SafeString(PriceCode));
					cmd.Parameters.AddWithValue("@PriceGroup", PriceGroup);
					cmd.Parameters.AddWithValue("@Width", Width);
					cmd.Parameters.AddWithValue("@Height", Height);
					cmd.Parameters.AddWithValue("@PriceBook", priceBook);
					cmd.Parameters.AddWithValue("@BizSegment", bizSegment);
					cmd.Parameters.AddWithValue("@CurrentDate", EffectiveOrCurrentDate);

					using (SqlDataReader rdr = cmd.ExecuteReader())
					{
						if (rdr.Read())
						{
							// The MaxWMaxH row gives the price and the upper width and height
							// bounds.
							maxPriceMinW = Convert.ToSingle(rdr["Price"]);	maxW = Convert.ToSingle(rdr["Width"]);	maxH = Convert.ToSingle(rdr["Height"]);
						}
						else
						{
							q2Failed = true;
						}
					}

					cmd.CommandText = "DimPriceInterpolateMaxWMinH";
					using (SqlDataReader rdr = cmd.ExecuteReader())
					{
						if (rdr.Read())
						{
							minPriceMinW = Convert.ToSingle(rdr["Price"]);
							// Merging with Math.Max keeps the larger width when both upper-width
							// procedures return a row.
							maxW = Math.Max(Convert.ToSingle(rdr["Width"]), maxW);
							minH = Math.Min(Convert.ToSingle(rdr["Height"]), minH);
						}
					}

					cmd.CommandText = "DimPriceInterpolateMinWMaxH";
					using (SqlDataReader rdr = cmd.ExecuteReader())
					{
						if (rdr.Read())
						{
							priceMinWMaxH = Convert.ToSingle(rdr["Price"]);
							minW = Math.Min(Convert.ToSingle(rdr["Width"]), minW);
							maxH = Math.Max(Convert.ToSingle(rdr["Height"]), maxH);
						}
					}

					cmd.CommandText = "DimPriceInterpolateMinWMinH";
					using (SqlDataReader rdr = cmd.ExecuteReader())
					{
						if (rdr.Read())
						{
							maxPriceMinWMinH = Convert.ToSingle(rdr["Price"]);
							minW = Math.Min(Convert.ToSingle(rdr["Width"]), minW);
							minH = Math.Min(Convert.ToSingle(rdr["Height"]), minH);
						}
						else
						{
							q3Failed = true;
						}
					}
				}

				switch (edgeInterpolation)
                {
					// With None, a missing upper corner gives the sentinel, and a missing lower
					// bound becomes 0 with price 0, so pricing rises linearly from the origin.
					case EdgeInterpolation.None: // none
						if (q2Failed)
						{
							return result;
						}
						if (q3Failed)
						{
							if (minW == float.MaxValue)
							{
								minW = 0;
								maxPriceMinWMinH = 0;
								priceMinWMaxH = 0;
							}

							if (minH == float.MaxValue)
							{
								minH = 0;
								maxPriceMinWMinH = 0;
								minPriceMinW = 0;
							}
						}
						break;
					case EdgeInterpolation.Extrapolation:
						// With Extrapolation, a failure of either flagged procedure returns the
						// sentinel.
						if (q2Failed | q3Failed)
						{
							return result;
						}
						break;
					case EdgeInterpolation.Default: // set min and max equal so that CalcInterpolatedPrice doesn't divide by zero.
						if (q2Failed)
						{
							return result;
						}
						// The bound that is still float.MaxValue collapses onto its upper bound,
						// and its prices copy the upper corners, so the dimension-only or exact
						// branch below is used.
						if (q3Failed)
						{
							if (minW == float.MaxValue)
							{
								minW = maxW;
								maxPriceMinWMinH = minPriceMinW;
								priceMinWMaxH = maxPriceMinW;
							}

							if (minH == float.MaxValue)
							{
								minH = maxH;
								maxPriceMinWMinH = priceMinWMaxH;
								minPriceMinW = maxPriceMinW;
							}
						} break;
                }

				// Try to find the exact match.
				if (minW == maxW && maxH == minH)
				{
					// Both ranges have collapsed onto one point, so the MaxWMaxH price is used as
					// is.
					result = maxPriceMinW;
				}

				// Try interpolating only by Height
				else if (minW == maxW)
				{
					// Width is fixed, so only the two minW corners are used, spread between minH
					// and maxH.
					result = CalcInterpolatedPrice(Height, minH, maxH, maxPriceMinWMinH, priceMinWMaxH);
				}

				// Try interpolating only by Width
				else if (maxH == minH)
				{
					// Height is fixed, so the lower-height corners at minW and maxW are used.
					result = CalcInterpolatedPrice(Width, minW, maxW, maxPriceMinWMinH, minPriceMinW);
				}

				// Try Interpolating by both height and width.
				else
				{
					// Interpolates along width at minH and at maxH, then along height between
					// them. With corners (10,10)=100, (20,10)=200, (10,20)=150 and (20,20)=250, a
					// 15 by 15 request gives 150 and 200, then 175.
					var priceMinW0MinH = CalcInterpolatedPrice(Width, minW, maxW, maxPriceMinWMinH, minPriceMinW);
					var priceMinW0MaxH = CalcInterpolatedPrice(Width, minW, maxW, priceMinWMaxH, maxPriceMinW);

					result = CalcInterpolatedPrice(Height, minH, maxH, priceMinW0MinH, priceMinW0MaxH);
				}

			}

			return result;
		}

		float CalcInterpolatedPrice(float MyDim, float MinDim, float MaxDim, float MinPrice, float MaxPrice)
		{
			// Straight line through (MinDim, MinPrice) and (MaxDim, MaxPrice) evaluated at MyDim.
			// For example, (10,100) and (20,200) at 15 give a slope of 10 and 10*15+100-10*10 =
			// 150. Equal MinDim and MaxDim divide by zero, and the callers above avoid that case.
			return (MinPrice - MaxPrice) / (MinDim - MaxDim) * MyDim + MinPrice - (MinPrice - MaxPrice) / (MinDim - MaxDim) * MinDim;
		}

		/// <summary>
		/// Gets all Price Books in the PriceBooks table (returns empty collection if none found.)
		/// </summary>
		/// <returns></returns>
		public PKPriceBookList GetAllPriceBooks()
		{
			// Opens its own connection and takes no lock.
			using (SqlConnection dbConn = GetSQLConnection())
			{
				return DataAccessStatic.GetAllPriceBooks(dbConn, true, m_eCurrentSchemaVersion);
			}
		}

		void InitRaptorDB(bool twoAttrKey)
		{
			// The lookup flags and attribute tables are passed by reference, so the shared helper
			// can write its results back into this instance's fields.
			DataAccessStatic.InitRaptorDB(twoAttrKey, m_sLocker, m_bUseRaptorDB, m_iPKVersion, m_oPKDLLList,
				m_iCurrentBrandID, m_lBrands, m_sConfiguratorPath, ref m_eRaptorAttributeSchemaVersion,
				ref m_bLookedUpRaptorTwoKeyDBInfo, ref m_oAttributeTableTwoAttrKey, ref m_bLookedUpRaptorThreeKeyDBInfo,
				ref m_oAttributeTableThreeAttrKey);
		}

		public IDictionary<string, string> LookupAttributesByAttr1And2(string Attr1, string Attr2, int GroupID)
		{
			// The "\0||\0" separator keeps adjacent fields from running together in the key, and
			// the date's ticks give one cache entry per effective day.
			return DataAccessStatic.RunCachedLookup<IDictionary<string, string>, Tuple<string, string>[]>(m_oCache, m_oCacheSettings, DataAccessCacheTimeToLiveSettings.CacheTypes.Attributes,
				string.Join("\0||\0", Attr1, Attr2, GroupID, EffectiveOrCurrentDate.Date.Ticks.ToString()), delegate
				{
					// The Raptor store is used when it is enabled and its two-key table is
					// available; otherwise the query goes to SQL Server.
					if (m_bUseRaptorDB)
					{
						InitRaptorDB(true);
					}

					if (m_bUseRaptorDB && m_oAttributeTableTwoAttrKey != null)
					{
						return RaptorDataAccessStatic.LookupAttributeByAttribute1And2(m_oAttributeTableTwoAttrKey,
							m_eRaptorAttributeSchemaVersion, Attr1, Attr2, GroupID.ToString(), EffectiveOrCurrentDate.Date);
					}
					using (SqlConnection pplusConn = GetSQLConnection())
					{
						return DataAccessStatic.LookupAttributesByAttr1And2(Attr1, Attr2, GroupID, pplusConn,
							m_eCurrentSchemaVersion, EffectiveOrCurrentDate.Date, m_oCache, m_oCacheSettings);
					}
				}, DataAccessStatic.DictionaryToArray, DataAccessStatic.ArrayToDictionary);
		}

		public string LookupAttribute(string Attr1, string Attr2, string Attr3, string Group)
		{
			// The current culture's LCID is part of the key, so each culture caches its own
			// result.
			return DataAccessStatic.RunCachedLookup(m_oCache, m_oCacheSettings, DataAccessCacheTimeToLiveSettings.CacheTypes.Attribute,
				string.Join("\0||\0", Attr1, Attr2, Attr3, Group, EffectiveOrCurrentDate.Date.Ticks.ToString(),
					System.Globalization.CultureInfo.CurrentCulture.LCID), delegate
					{
						return LookupAttributeImplementation(Attr1, Attr2, Attr3, Group);
					});
		}
	}
}
