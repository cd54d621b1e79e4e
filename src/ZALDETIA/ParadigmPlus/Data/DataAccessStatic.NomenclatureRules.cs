/*
 * Builds SQL that depends on the schema version over a caller-supplied IDbConnection, and maps the
 * results into dimension answers, prices, price books, pruned nomenclature search trees,
 * assessment nomenclature products and nomenclature mapping rules. Most queries test
 * DBSchemaVersions and a remote flag to choose their columns, joins, filters and NOLOCK hints, so
 * reader ordinals and parameters must follow those same tests. The price lookups report "not
 * found" with the 999999 result rather than an exception. Feature loaders return an empty list or
 * null when the schema predates the feature. Each querying method creates and disposes its own
 * commands and readers, uses the connection as given without opening or closing it, and keeps no
 * state between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using System.Data;
using System.Data.Common;

using ZALDETIA.CommonLibrary;
using TraceTool;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data.Cache;

namespace ZALDETIA.ParadigmPlus.Data
{
	/// <summary>
	/// DataAccessStatic class holds shared static methods that are used in 
	/// DataAccessRemote (and subclasses) and DataAccessLocal (and subclasses)
	/// </summary>
	internal partial class DataAccessStatic
	{
		// load the dimension answers assigned to a dimension ID
		internal static void LoadDimensionAnswers(int ObjectID, DimensionList dl, TranslationTables DimType, bool Remote, IDbConnection Connection, DBSchemaVersions SchemaVersion, bool EnableTranslator, Translator Translator)
		{
			// The four names set below choose the answer table, the cross-reference table, the
			// hover table and the cross-reference column that ObjectID filters on. Any DimType
			// other than the two tested falls through to the window-group set.
			string AnswerTableName, DimensionAnswerXrefTable, FilterID, AnswerHoverDataTableName;
			if (DimType == TranslationTables.tlDimensionAnswers)
			{
				AnswerTableName = "DimensionAnswers";
				DimensionAnswerXrefTable = "DimensionsToDimensionAnswers";
				FilterID = "WindowSetID";
				AnswerHoverDataTableName = "DimensionAnswersHoverData";

			}
			else if (DimType == TranslationTables.tlWindowDimensionAnswers)
			{
				AnswerTableName = "WindowDimensionAnswers";
				DimensionAnswerXrefTable = "WindowDimensionsToDimensionAnswers";
				FilterID = "WindowID";
				AnswerHoverDataTableName = "WindowDimensionAnswersHoverData";
			}
			else
			{
				AnswerTableName = "WindowGroupDimensionAnswers";
				DimensionAnswerXrefTable = "WindowGroupDimensionsToDimensionAnswers";
				FilterID = "WindowGroupID";
				// Window-group answers have no hover table, so null here switches off the hover
				// column, the hover join and the hover read below.
				AnswerHoverDataTableName = null;
			}

			// The column order here fixes the reader ordinals used in the loop, so each optional
			// column must be read under the same version test and in the same position. For
			// example, a remote schema before BETA_2007_02_v6 yields DimensionID, AnswerID,
			// DisplayName, FloatValue, Visible, BackendName, which puts Visible at ordinal 4;
			// adding AnswerOrder moves Visible to 5.
			string sSql = "SELECT L.DimensionID,A.AnswerID,A.DisplayName,A.FloatValue";
			// Local databases always select AnswerOrder, while remote ones select it only from
			// BETA_2007_02_v6.
			if (SchemaVersion >= DBSchemaVersions.BETA_2007_02_v6 || !Remote)
				sSql = sSql + ",A.AnswerOrder";
			sSql = sSql + ",A.Visible,A.BackendName";
			if (SchemaVersion >= DBSchemaVersions.BETA_2007_03_v10)
				sSql = sSql + ",A.HelpImage,A.HelpDescription";
			if (SchemaVersion >= DBSchemaVersions.RELEASE_2008_03_V5_0_1_v66)
				sSql = sSql + ",A.InfoLinkURL,A.InfoLinkIconURL,A.InfoLinkToolTipMessage";

			if ((AnswerHoverDataTableName != null) && DataAccessStatic.HasAnswerHoverText(SchemaVersion))
				sSql = sSql + ",AHD.Text";
			// The parentheses around the inner join let the optional LEFT OUTER JOIN chain after
			// it.
			sSql = sSql + " FROM (" + AnswerTableName + " AS A";

			if (Remote) sSql = sSql + " WITH (NOLOCK)";

			sSql = sSql + " INNER JOIN " + DimensionAnswerXrefTable + " AS L";

			if (Remote) sSql = sSql + " WITH (NOLOCK)";

			sSql = sSql + " ON A.AnswerID = L.AnswerID)";

			if ((AnswerHoverDataTableName != null) && DataAccessStatic.HasAnswerHoverText(SchemaVersion))
			{
				// A left outer join keeps answers that have no hover row, and AHD.Text is then
				// null for them.
				sSql = sSql + " LEFT OUTER JOIN " + AnswerHoverDataTableName + " AS AHD";
				if (Remote) sSql = sSql + " WITH (NOLOCK)";
				sSql = sSql + " ON AHD.AnswerID = A.AnswerID";
			}

			// Sorting by DimensionID keeps each dimension's rows together, which lets the loop
			// look up the dimension once per group. Within a group, answers arrive by AnswerOrder.
			sSql = sSql + " WHERE L." + FilterID + " = @ObjectID ORDER BY L.DimensionID,A.AnswerOrder";

			using (IDbCommand cmd1 = Connection.CreateCommand())
			{
				cmd1.CommandText = sSql;
				IDbDataParameter p = cmd1.CreateParameter();
				p.ParameterName = "@ObjectID";
				p.DbType = DbType.Int32;
				p.Value = ObjectID;
				cmd1.Parameters.Add(p);
				using (IDataReader rd = cmd1.ExecuteReader())
				{
					Dimension d = null;
					while (rd.Read())
					{
						int index = 0;  // ordinal
						// The first column is parsed as a Guid from its string form, which is
						// where the ordinal counter starts.
						System.Guid DimensionID = new Guid(rd[index++].ToString());
						// The last dimension is reused while consecutive rows share its ID, so dl
						// is indexed only when the ID changes.
						if (d == null || d.DimensionID != DimensionID)
							d = dl[DimensionID];
						// A row whose dimension ID yields null from dl is skipped entirely, and
						// its columns are never read.
						if (d != null)
						{
                            #region construct and populate the answer
                            Answer a = new Answer();
							a.ID = new System.Guid(rd[index++].ToString()); // ordinal 1
							string sDisplayName = rd[index++].ToString();      // ordinal 2
							// The value is read as a double and narrowed to float. The match
							// against d.Value further down compares this narrowed float.
							double fFloatValue = Convert.ToDouble(rd[index++]);    // ordinal 3
							a.FloatValue = (float)fFloatValue;
							a.DisplayName = Translate(sDisplayName, DimType, a.ID.ToString(), "DisplayName", EnableTranslator, Translator);

							if (SchemaVersion >= DBSchemaVersions.BETA_2007_02_v6 || !Remote)
								a.Order = Convert.ToInt32(rd[index++]);

							// Visible goes through an integer conversion first, so any nonzero
							// value becomes true. DefaultVisible keeps the loaded value next to
							// Visible.
							bool visible = Convert.ToBoolean(Convert.ToInt32(rd[index++]));
							a.Visible = visible;
							a.DefaultVisible = visible;
							// A null BackendName falls back to the untranslated display name, not
							// to the translated one.
							object o = rd[index++];
							if (o != DBNull.Value)
								a.BackendName = (string)o;
							else
								a.BackendName = sDisplayName; //use displayname as default

							if (SchemaVersion >= DBSchemaVersions.BETA_2007_03_v10)
							{
								// HelpImage is stored as read, without translation, while
								// HelpDescription passes through Translate.
								o = rd[index++];
								if (o != DBNull.Value)
									a.HelpImage = (string)o;
								o = rd[index++];
								if (o != DBNull.Value)
									a.HelpDescription = Translate(o.ToString(), DimType, a.ID.ToString(), "HelpDescription", EnableTranslator, Translator);
							}

							if (SchemaVersion >= DBSchemaVersions.RELEASE_2008_03_V5_0_1_v66)
							{
								o = rd[index++];
								if (o != DBNull.Value)
									a.InfoLinkURL = Translate(o.ToString(), DimType, a.ID.ToString(), "InfoLinkURL", EnableTranslator, Translator);
								o = rd[index++];
								if (o != DBNull.Value)
									a.InfoLinkIconURL = Translate(o.ToString(), DimType, a.ID.ToString(), "InfoLinkIconURL", EnableTranslator, Translator);
								o = rd[index++];
								if (o != DBNull.Value)
									a.InfoLinkToolTipMessage = Translate(o.ToString(), DimType, a.ID.ToString(), "InfoLinkToolTipMessage", EnableTranslator, Translator);
							}

							if ((AnswerHoverDataTableName != null) && DataAccessStatic.HasAnswerHoverText(SchemaVersion))
							{
								// The value is read with ToString, so a null hover text reaches
								// Translate as an empty string rather than DBNull.
								o = rd[index++];

								// For the translation table they use DimensionAnswersHoverConfiguration or WindowDimensionAnswersHoverConfiguration.
								// We use these translation table names so we avoid duplicating these translation tables.
								TranslationTables translationTable = (DimType == TranslationTables.tlDimensionAnswers) ? TranslationTables.tlDimensionAnswersHoverConfiguration : TranslationTables.tlWindowDimensionAnswersHoverConfiguration;
								a.HoverText = Translate(o.ToString(), translationTable, a.ID.ToString(), "Text", EnableTranslator, Translator);
							}

                            // Answers are appended in reader order, which follows AnswerOrder
                            // within each dimension.
                            d.Answers.Add(a);

							// If we have a value and it matches the currently loaded answer for this dim
							if (DimType == TranslationTables.tlWindowDimensionAnswers && a.FloatValue == d.Value)
								d.SetCurrentAnswerAndAnsweredBy(a, AnsweredBy.BackendProcessing);
                            #endregion   
                        }
					}
				}
			}
		}

		/// <summary>
		/// Returns true for RELEASE_2010_02 exactly and for RELEASE_2011_02 or later. Versions
		/// before RELEASE_2010_02, or between the two, report no answer hover text.
		/// </summary>
		internal static bool HasAnswerHoverText(DBSchemaVersions schemaVersion)
		{
			return (schemaVersion >= DBSchemaVersions.RELEASE_2011_02) || (schemaVersion == DBSchemaVersions.RELEASE_2010_02);
		}

		/// <summary>
		/// Function to look up a single price for a non-dim price lookup.
		/// </summary>
		/// <param name="RemoteMode">Flag indicating that the connection is for remote data access rather than local</param>
		/// <param name="ProviderType">The type of database being connected to</param>
		/// <param name="SchemaVersion">The schema version of the database being accessed</param>
		/// <param name="PriceCode">The price code to use in lookup</param>
		/// <param name="PriceGroup">The pricegroup to use in lookup</param>
		/// <param name="priceBook">The priceboox to use in lookup</param>
		/// <param name="bizSegment">The business segment in use</param>
		/// <param name="EffectiveDate">The date the price takes effect</param>
		/// <returns>A float of a price if a price is found, or 999999 if not</returns>
		internal static float LookupPricingNonDim(IDbConnection Connection, bool RemoteMode, DataProviderType? ProviderType, DBSchemaVersions SchemaVersion, string PriceCode, string PriceGroup, int priceBook, string bizSegment, DateTime EffectiveDate)
		{
			// 999999 is returned when PriceGroup does not parse as an integer, or when the query
			// finds no row.
			float retVal = 999999;
			int intPriceGroup;

			// PriceGroup is trimmed and must parse as an int. For example, " 12 " becomes 12,
			// while "12a" skips the query and returns 999999.
			if (int.TryParse(PriceGroup.Trim(), out intPriceGroup))
			{
				using (IDbCommand cmd1 = Connection.CreateCommand())
				{
					string sSql = "SELECT ";

					// TOP 1 is used for remote or SqlClient connections; local SDF queries get
					// LIMIT 1 appended at the end instead.
					if (RemoteMode || ProviderType.Value == DataProviderType.SqlClient)
						sSql = sSql + "TOP 1 ";

					sSql = sSql + "price FROM nondimpricing ";

					if (RemoteMode)
						sSql = sSql + "WITH (NOLOCK) ";

					// From RELEASE_2013_02, the product-group join supplies the quote start and
					// stop dates that are filtered further down.
					if (SchemaVersion >= DBSchemaVersions.RELEASE_2013_02)
					{
						sSql += "LEFT OUTER JOIN productgroups pg ";

						if (RemoteMode)
							sSql += "WITH (NOLOCK) ";

						sSql += "ON pg.id = nondimpricing.ProdGroupID ";
					}

					// Conditions are appended in sequence, and each parameter is added to the
					// command in the order its name first appears in the text.
					sSql += "WHERE pricecode = @PriceCode AND groupid = @GroupID ";

					IDbDataParameter p = cmd1.CreateParameter();
					p.ParameterName = "@PriceCode";
					// Remote schemas before RELEASE_2015_01_04_WITH_PRICE_CODE get a non-Unicode
					// price-code parameter, and all others a Unicode one. A null code is sent as
					// an empty string.
					p.DbType = (RemoteMode && (SchemaVersion < DBSchemaVersions.RELEASE_2015_01_04_WITH_PRICE_CODE)) ? DbType.AnsiString : DbType.String;
					p.Size = 50;
					p.Value = (PriceCode == null) ? string.Empty : PriceCode;
					cmd1.Parameters.Add(p);

					p = cmd1.CreateParameter();
					p.ParameterName = "@GroupID";
					p.DbType = DbType.Int32;
					p.Value = intPriceGroup;
					cmd1.Parameters.Add(p);

					if (SchemaVersion >= DBSchemaVersions.BETA_2007_02_v8)
					{
						// A row with no price book, or with book 0, matches any requested book,
						// just as a row with the exact book does.
						sSql = sSql + "AND (PriceBook IS NULL OR PriceBook = 0 OR PriceBook = @PriceBook) ";
						p = cmd1.CreateParameter();
						p.ParameterName = "@PriceBook";
						p.DbType = DbType.Int32;
						p.Value = priceBook;
						cmd1.Parameters.Add(p);
					}

					if (SchemaVersion >= DBSchemaVersions.RELEASE_2013_02)
					{
						// A row must match the business segment exactly or have a blank or null
						// one. It must also be effective on or before the date and lie within its
						// product group's quote window. The descending sort puts the latest quote
						// start first, then the latest effective date, and TOP or LIMIT keeps only
						// that row.
						sSql = sSql + " AND (BizSegment = @BizSegment OR BizSegment = '' or BizSegment IS NULL) AND (EffectiveDate <= @EffectiveDate OR EffectiveDate IS NULL) AND (pg.StartQuoteDate <= @EffectiveDate OR pg.StartQuoteDate IS NULL) AND (pg.StopQuoteDate >= @EffectiveDate OR pg.StopQuoteDate IS NULL) ORDER BY pg.StartQuoteDate DESC, EffectiveDate DESC";
						p = cmd1.CreateParameter();
						p.ParameterName = "@BizSegment";
						p.DbType = DbType.AnsiString;
						p.Size = 254;
						p.Value = (bizSegment == null) ? string.Empty : bizSegment;
						cmd1.Parameters.Add(p);
					}
					else if (SchemaVersion >= DBSchemaVersions.BETA_2007_02_v2)
					{
						sSql = sSql + " AND (EffectiveDate <= @EffectiveDate OR EffectiveDate IS NULL) ORDER BY EffectiveDate DESC";
					}

					// LIMIT 1 is the SDF counterpart of the TOP 1 added at the start for other
					// providers.
					if (!RemoteMode && ProviderType.Value == DataProviderType.SDF)
						sSql = sSql + " LIMIT 1";

					// @EffectiveDate is added once, even though the RELEASE_2013_02 text refers to
					// it three times.
					if (SchemaVersion >= DBSchemaVersions.BETA_2007_02_v2)
					{
						p = cmd1.CreateParameter();
						p.ParameterName = "@EffectiveDate";
						p.DbType = DbType.DateTime;
						p.Value = EffectiveDate;
						cmd1.Parameters.Add(p);
					}

					cmd1.CommandText = sSql;

					// ExecuteScalar returns the first column of the first row, or null when no row
					// matches, which leaves the 999999 result in place.
					object v = cmd1.ExecuteScalar();

					if (v != null)
						retVal = (float)Convert.ToDouble(v);
				}
			}

			return retVal;
		}

		///<summary>
		/// This function is used to return the value found in the AttrPricing table for a specific
		/// product Group, price code, and attribute set.
		///</summary>
		///<param name="remoteMode">Flag indicating that the connection is for remote data access rather than local</param>
		///<param name="providerType">The type of database being connected to</param>
		///<param name="schemaVersion">The schema version of the database being accessed</param>
		///<param name="priceCode">The price code to use in lookup</param>
		///<param name="priceGroup">The pricegroup for the lookup</param>
		///<param name="attr1">The first attribute in use in the lookup</param>
		///<param name="attr2">The second attribute in use in the lookup</param>
		///<param name="priceBook">The pricebook in use in the lookup</param>
		///<param name="bizSegment">The business segment in use in the lookup</param>
		///<param name="effectiveDate">The effective date of the price in use</param>
		///<param name="cache">The FENMERO object cache in use</param>
		///<param name="cacheSettings">The FENMERO cache time to live settings</param>
		///<returns>A float containing the found price, or 999999 if no price found</returns>
		internal static float LookupPricingAttr(IDbConnection connection, bool remoteMode, DataProviderType? providerType, DBSchemaVersions schemaVersion,
			string priceCode, string priceGroup, string attr1, string attr2, int priceBook, string bizSegment, DateTime effectiveDate, Cache.FENMEROObjectCache cache, DataAccessCacheTimeToLiveSettings cacheSettings)
		{
			// The same 999999 result as in LookupPricingNonDim is returned when priceGroup is not
			// an integer or no row is found.
			float retVal = 999999;
			int intPriceGroup;
			AttributesTableFormat atf;

			if (int.TryParse(priceGroup.Trim(), out intPriceGroup))
			{
				// The format of the attribute table for this price group decides between
				// AttrPricingN and AttrPricing and how the parameters are typed. cache and
				// cacheSettings are only passed on to this call.
				atf = GetAttributeTableFormat(connection, AttributesTableType.AttrPricing, intPriceGroup, schemaVersion, cache, cacheSettings);

				using (IDbCommand cmd1 = connection.CreateCommand())
				{
					string sSql = "SELECT price FROM AttrPricing ";
					// The formatted table gets no product-group join. Further down it also gets no
					// price book, segment or date filter and no ordering, so only group, code and
					// attributes filter it.
					if (atf == AttributesTableFormat.Formatted)
						sSql = "SELECT price FROM AttrPricingN ";
					if (remoteMode)
						sSql = sSql + "WITH (NOLOCK) ";

					if (atf != AttributesTableFormat.Formatted && schemaVersion >= DBSchemaVersions.RELEASE_2013_02)
					{
						sSql += "LEFT OUTER JOIN productgroups pg ";

						if (remoteMode)
							sSql += "WITH (NOLOCK) ";

						sSql += " ON pg.id = attrpricing.ProdGroupID ";
					}

					// No TOP or LIMIT is added in this method; ExecuteScalar still yields only the
					// first column of the first row.
					sSql += "WHERE groupid = @GroupID AND pricecode = @PriceCode AND attr1 = @Attr1 AND attr2 = @Attr2 ";

					DBFactory.AddParameterInt32(cmd1, "@GroupID", intPriceGroup);

					if (atf == AttributesTableFormat.Formatted)
					{
						// Formatted tables take Unicode values of up to 254 characters for all
						// three keys, and null keys are sent as empty strings.
						DBFactory.AddParameterUnicodeString(cmd1, "@PriceCode", priceCode ?? string.Empty, 254, false);
						DBFactory.AddParameterUnicodeString(cmd1, "@Attr1", attr1 ?? string.Empty, 254, false);
						DBFactory.AddParameterUnicodeString(cmd1, "@Attr2", attr2 ?? string.Empty, 254, false);
					}
					else
					{
						// The plain table takes non-Unicode values, with the price code limited to
						// 50 characters and the attributes to 254.
						DBFactory.AddParameterAnsiString(cmd1, "@PriceCode", priceCode ?? string.Empty, 50, false);
						DBFactory.AddParameterAnsiString(cmd1, "@Attr1", attr1 ?? string.Empty, 254, false);
						DBFactory.AddParameterAnsiString(cmd1, "@Attr2", attr2 ?? string.Empty, 254, false);

						if (schemaVersion >= DBSchemaVersions.BETA_2007_02_v8)
						{
							sSql = sSql + "AND (PriceBook IS NULL OR PriceBook = 0 OR PriceBook = @PriceBook) ";

							DBFactory.AddParameterInt32(cmd1, "@PriceBook", priceBook);
						}

						if (schemaVersion >= DBSchemaVersions.RELEASE_2013_02)
						{
							sSql += " AND (BizSegment = @BizSegment OR BizSegment = '' or BizSegment IS NULL) " +
									"AND (EffectiveDate <= @EffectiveDate OR EffectiveDate is null) " +
									"AND (pg.StartQuoteDate <= @EffectiveDate OR pg.StartQuoteDate IS NULL) " +
									"AND (pg.StopQuoteDate >= @EffectiveDate OR pg.StopQuoteDate IS NULL) " +
									"ORDER BY pg.StartQuoteDate DESC, EffectiveDate DESC";

							DBFactory.AddParameterAnsiString(cmd1, "@BizSegment", bizSegment ?? string.Empty, 254, false);
						}
						else if (schemaVersion >= DBSchemaVersions.BETA_2007_02_v2)
						{
							sSql = sSql + " AND (EffectiveDate <= @EffectiveDate OR EffectiveDate is null) ORDER BY EffectiveDate DESC";
						}

						if (schemaVersion >= DBSchemaVersions.BETA_2007_02_v2)
							DBFactory.AddParameterDate(cmd1, "@EffectiveDate", effectiveDate.Date);
					}

					cmd1.CommandText = sSql;
					cmd1.CommandType = CommandType.Text;

					object v = cmd1.ExecuteScalar();

					if (v != null)
						retVal = (float)Convert.ToDouble(v);
				}
			}

			return retVal;
		}

        /// <summary>
        /// Gets all price books from the database
        /// </summary>
        /// <param name="RemoteMode">Flag indicating whether the database is local (false) or remote (true)</param>
        /// <param name="SchemaVersion">The schema version of the database</param>
        /// <returns>A List of type PKPriceBook, or an empty list if none can be found</returns>
		internal static PKPriceBookList GetAllPriceBooks(IDbConnection Connection, bool RemoteMode, DBSchemaVersions SchemaVersion)
		{
			PKPriceBookList priceBooks = new PKPriceBookList();

			// Schemas before BETA_2007_02_v8 have no price books, so an empty list is returned
			// without a query.
			if (SchemaVersion >= DBSchemaVersions.BETA_2007_02_v8)
			{
				// From RELEASE_2012_02 the rows come from PriceBooksIdentityID instead of
				// PriceBooks. Columns are read by name, so both tables must provide ID and Name.
				string SQLCommand = "SELECT * FROM " + (SchemaVersion >= DBSchemaVersions.RELEASE_2012_02 ? "PriceBooksIdentityID" : "PriceBooks");

				if (RemoteMode)
					SQLCommand += " WITH (NOLOCK)";

				using (IDbCommand cmd1 = Connection.CreateCommand())
				{
					cmd1.CommandText = SQLCommand;

					using (IDataReader rd = cmd1.ExecuteReader())
					{
						while (rd.Read())
						{
							priceBooks.Add(new PKPriceBook(Convert.ToInt32(rd["ID"]), (string)rd["Name"]));
						}
					}
				}
			}

			return priceBooks;
		}

		/// <summary>
		/// Duplicates any needed properties of the property bag to construct a new bag to use with CloneProduct or CloneProduct
        /// that does not have an affect on the performance or functionality of the cloned product
		/// </summary>
		/// <param name="propBag">A Hashtable holding all properties from the property bag of the product to be cloned</param>
		/// <returns>A copy of the Hashtable passed in with only needed data</returns>
		internal static Hashtable GetPropertyBagForClone(Hashtable propBag)
		{
			// Only DesignPoint, TabletBrabeRen and WebAPI carry over to the clone; other
			// entries are dropped on purpose, and values are shared, not copied.
			Hashtable propBagForClonedWM = new Hashtable();

			// Contains tests for the key, so a key whose value is null is still copied.
			if (propBag.Contains("DesignPoint"))
			{
				propBagForClonedWM.Add("DesignPoint", propBag["DesignPoint"]);
			}

			if (propBag.Contains("TabletBrabeRen"))
			{
				propBagForClonedWM.Add("TabletBrabeRen", propBag["TabletBrabeRen"]);
			}

			if (propBag.Contains("WebAPI"))
			{
				propBagForClonedWM.Add("WebAPI", propBag["WebAPI"]);
			}

			return propBagForClonedWM;
		}

		/// <summary>
		/// Schemas from RELEASE_2011_02 carry NomenclatureRole, which gates the role filter in the
		/// pruning query and both assessment queries.
		/// </summary>
		internal static bool HasNomenclatureRole(DBSchemaVersions schemaVersion)
		{
			return schemaVersion >= DBSchemaVersions.RELEASE_2011_02;
		}

		/// <summary>
		/// This method takes a TreeNodeList and removes any tree that does not contain a nomenclature
		/// or a nomenclature skip ID (Id 0)
		/// </summary>
		/// <param name="tree">the tree to update</param>
		internal static bool PruneNomenclatureProductSearchTree(System.Data.IDbConnection connection, DataProviderType? providerType,
			TreeNodeList tree, DBSchemaVersions schemaVersion, HashSet<int> skipIDs)
		{
			List<int> treeIDsWithNomenclatures = new List<int>();

			// get a list of tree IDs containing nomenclatures
			using (IDbCommand cmd = connection.CreateCommand())
			{
				// The NOLOCK hint is added only when providerType is null; a provider value leaves
				// it out.
				string noLockDirective = providerType.HasValue ? "" : " with (NOLOCK)";
				string sql = "select distinct ws.TreeID from Nomenclatures n" + noLockDirective +
				             " inner join Windowsets ws" + noLockDirective + " on n.WindowSetID = ws.WindowSetID";

				// With a role column, only nomenclatures with a null or 0 role count toward a
				// tree. Role 1 rows are the ones the assessment queries read.
				if (DataAccessStatic.HasNomenclatureRole(schemaVersion))
					sql += " where (n.NomenclatureRole is null or n.NomenclatureRole = 0)";

				cmd.CommandText = sql;

				using (IDataReader rd = cmd.ExecuteReader())
				{
					while (rd.Read())
					{
						treeIDsWithNomenclatures.Add(Convert.ToInt32(rd[0]));
					}
				}
			}

			// TrimTree receives the collected tree IDs and skipIDs and works on the tree that was
			// passed in. The count test below is made after it runs.
			DataAccessStatic.TrimTree(tree, treeIDsWithNomenclatures, skipIDs);

			// Ignore trees with no nomenclatures, except for the nomenclature root, the skip id
			return tree.Count > 0 || treeIDsWithNomenclatures.Contains(0);
		}

		#region Assessment - Nomenclature Products
		/// <summary>
		/// Loads every role-1 nomenclature joined to its window set, ordered by the window set's
		/// fldOrder, and returns an empty list before RELEASE_2011_02.
		/// </summary>
		internal static List<AssessmentTQProduct> GetAssessmentNomenclatureProducts(IDbConnection Connection, DBSchemaVersions SchemaVersion)
		{
			List<AssessmentTQProduct> products = new List<AssessmentTQProduct>();

			if (HasNomenclatureRole(SchemaVersion))
			{
				using (IDbCommand cmd1 = Connection.CreateCommand())
				{
					cmd1.CommandText = "SELECT N.ID,N.BackendName,N.DisplayName,N.WindowSetID,WS.Icon,WS.DISPNAME " +
						"FROM Nomenclatures N INNER JOIN WindowSets WS ON N.WindowSetID = WS.WindowSetID " +
						"WHERE N.NomenclatureRole = 1 " +
						"ORDER BY WS.fldOrder";

					using (IDataReader rd = cmd1.ExecuteReader())
					{
						while (rd.Read())
						{
							AssessmentTQProduct product = new AssessmentTQProduct();
							product.NomenclatureID = Convert.ToInt32(rd[0]);
							product.NomenclatureBackendName = rd[1].ToString();
							product.NomenclatureDisplayName = rd[2].ToString();
							product.WSID = Convert.ToInt32(rd[3]);

							object iconObject = rd[4];
							// A null or DBNull icon becomes null; any other value is cast to a
							// byte array.
							product.Icon = (iconObject == null) || (iconObject == DBNull.Value) ? null : (byte[])iconObject;

							product.WSDisplayName = rd[5].ToString();
							// Each loaded product starts enabled, with ProductId 0.
							product.Enabled = true;
							product.ProductId = 0;

							products.Add(product);
						}
					}
				}
			}

			return products;
		}

		internal static AssessmentTQProduct GetAssessmentNomenclatureInfo(int NomenclatureID, IDbConnection Connection, DBSchemaVersions SchemaVersion)
		{
			AssessmentTQProduct product = null;

			// Returns null both when the schema lacks nomenclature roles and when no row has this
			// ID. The role column is not filtered in this query.
			if (HasNomenclatureRole(SchemaVersion))
			{
				using (IDbCommand cmd1 = Connection.CreateCommand())
				{
					cmd1.CommandText = "SELECT ID,BackendName,DisplayName,WindowSetID " +
						"FROM Nomenclatures " +
						"WHERE ID = @NomenclatureID";
					DBFactory.AddParameterInt32(cmd1, "@NomenclatureID", NomenclatureID);

					using (IDataReader rd = cmd1.ExecuteReader())
					{
						if (rd.Read())
						{
							product = new AssessmentTQProduct();
							product.NomenclatureID = Convert.ToInt32(rd[0]);
							product.NomenclatureBackendName = rd[1].ToString();
							product.NomenclatureDisplayName = rd[2].ToString();
							product.WSID = Convert.ToInt32(rd[3]);
							product.ProductId = 0;
							product.Enabled = true;
						}
					}
				}
			}

			return product;
		}
		#endregion

		/// <summary>
		/// Builds the rules for one VersionID in two phases: first the main rule rows, then each
		/// child table attached to the rules by RuleID.
		/// </summary>
		internal static NomenclatureMappingRuleList GetAllNomenclatureMappingRules(IDbConnection connection, bool remote, DataProviderType? providerType, int versionID, DBSchemaVersions eDBSchemaVersion)
		{
			// rules keeps the RuleOrder sequence for the result, while ruleMap indexes the same
			// objects by ID so the child queries can reach them.
			var rules = new NomenclatureMappingRuleList();
			var ruleMap = new Dictionary<int, NomenclatureMappingRule>();

			using (IDbCommand cmd = connection.CreateCommand())
			{
				// The @VersionID parameter is added once and reused by every query run on this
				// command; only CommandText changes between queries.
				DBFactory.AddParameterInt32(cmd, "@VersionID", versionID);

				string options = remote ? " WITH (NOLOCK)" : string.Empty;
				string sql;
				sql = "SELECT ID, NomenclatureQuestionID, NomenclatureAnswerID FROM NomenclatureMappingRules" + options +
					" WHERE VersionID = @VersionID ORDER BY RuleOrder";

				cmd.CommandText = sql;

				using (IDataReader rd = cmd.ExecuteReader())
				{
					while (rd.Read())
					{
						var rule = new NomenclatureMappingRule
						{
							ID = Convert.ToInt32(rd.GetValue(0)),
							NomenclatureAnswer = new QAPair(DBFactory.GetGUID(providerType, rd.GetValue(1)), DBFactory.GetGUID(providerType, rd.GetValue(2)))
						};

						rules.Add(rule);
						// If an ID repeats, both rules stay in the list but the map keeps the
						// later one, so child rows attach only to that one.
						ruleMap[rule.ID] = rule;
					}
				}

				// Nothing to do if no rules were loaded
				if (rules.Count > 0)
				{
					// Each child query runs only after the previous reader has been disposed by
					// its using block, because the same command and connection are reused.
					sql = "SELECT RuleID, WindowSetID FROM NomenclatureMappingRulesToWindowSets" + options + " WHERE VersionID = @VersionID";

					cmd.CommandText = sql;

					using (IDataReader rd = cmd.ExecuteReader())
					{
						while (rd.Read())
						{
							int ruleID = Convert.ToInt32(rd.GetValue(0));

							NomenclatureMappingRule foundRule;

							// Child rows whose RuleID was not loaded are ignored. Child
							// collections are created on first use, so a rule with no child rows
							// keeps null lists.
							if (ruleMap.TryGetValue(ruleID, out foundRule))
							{
								if (foundRule.WindowSetIDs == null)
									foundRule.WindowSetIDs = new List<int>();

								foundRule.WindowSetIDs.Add(Convert.ToInt32(rd.GetValue(1)));
							}
						}
					}

					sql = "SELECT RuleID, TemplateType, TemplateID FROM NomenclatureMappingRulesToTemplates" + options + " WHERE VersionID = @VersionID";

					cmd.CommandText = sql;

					using (IDataReader rd = cmd.ExecuteReader())
					{
						while (rd.Read())
						{
							int ruleID = Convert.ToInt32(rd.GetValue(0));

							NomenclatureMappingRule foundRule;

							if (ruleMap.TryGetValue(ruleID, out foundRule))
							{
								TemplateTypes templateType = (TemplateTypes)Convert.ToInt32(rd.GetValue(1));
								int templateID = Convert.ToInt32(rd.GetValue(2));

								// Only Series template rows are kept; rows of other template types
								// are read and dropped.
								if (templateType == TemplateTypes.Series)
								{
									if (foundRule.SeriesIDs == null)
										foundRule.SeriesIDs = new List<int>();

									foundRule.SeriesIDs.Add(templateID);
								}
							}
						}
					}

					sql = "SELECT RuleID, QuestionID, AnswerID, GroupID, GroupOrder, QuestionOrder FROM NomenclatureMappingRulesToAnswers" + options + " WHERE VersionID = @VersionID";

					cmd.CommandText = sql;

					using (IDataReader rd = cmd.ExecuteReader())
					{
						while (rd.Read())
						{
							int ruleID = Convert.ToInt32(rd.GetValue(0));

							NomenclatureMappingRule foundRule;

							if (ruleMap.TryGetValue(ruleID, out foundRule))
							{
								if (foundRule.WindowAnswers == null)
									foundRule.WindowAnswers = new QAPairList();

								// Window answers carry group and ordering data and are tagged as
								// window-level.
								foundRule.WindowAnswers.Add(new QAPair(DBFactory.GetGUID(providerType, rd.GetValue(1)), DBFactory.GetGUID(providerType, rd.GetValue(2)))
								{
									GroupID = DBFactory.GetGUID(providerType, rd.GetValue(3)),
									GroupOrder = Convert.ToInt32(rd.GetValue(4)),
									QuestionOrder = Convert.ToInt32(rd.GetValue(5)),
									QuestionLevel = QAPairQuestionLevel.Window
								});
							}
						}
					}

					// Wrapping answers are loaded from RELEASE_2008_03_V5_0_1_v66, layout answers
					// and grille patterns from v65, and grille apps from
					// RELEASE_2008_03_V5_0_4_v91.
					if (eDBSchemaVersion >= DBSchemaVersions.RELEASE_2008_03_V5_0_1_v66)
					{
						sql = "SELECT RuleID, QuestionID, AnswerID, GroupID, GroupOrder, QuestionOrder FROM NomenclatureMappingRulesToWrappingAnswers" + options + " WHERE VersionID = @VersionID";

						cmd.CommandText = sql;

						using (IDataReader rd = cmd.ExecuteReader())
						{
							while (rd.Read())
							{
								int ruleID = Convert.ToInt32(rd.GetValue(0));

								NomenclatureMappingRule foundRule;

								if (ruleMap.TryGetValue(ruleID, out foundRule))
								{
									if (foundRule.WrappingAnswers == null)
										foundRule.WrappingAnswers = new QAPairList();

									foundRule.WrappingAnswers.Add(new QAPair(DBFactory.GetGUID(providerType, rd.GetValue(1)), DBFactory.GetGUID(providerType, rd.GetValue(2)))
									{
										GroupID = DBFactory.GetGUID(providerType, rd.GetValue(3)),
										GroupOrder = Convert.ToInt32(rd.GetValue(4)),
										QuestionOrder = Convert.ToInt32(rd.GetValue(5)),
										QuestionLevel = QAPairQuestionLevel.Wrapping
									});
								}
							}
						}
					}

					if (eDBSchemaVersion >= DBSchemaVersions.RELEASE_2008_03_V5_0_1_v65)
					{
						sql = "SELECT RuleID, QuestionID, AnswerID FROM NomenclatureMappingRulesToLayoutAnswers" + options + " WHERE VersionID = @VersionID";

						cmd.CommandText = sql;

						using (IDataReader rd = cmd.ExecuteReader())
						{
							while (rd.Read())
							{
								int ruleID = Convert.ToInt32(rd.GetValue(0));

								NomenclatureMappingRule foundRule;

								if (ruleMap.TryGetValue(ruleID, out foundRule))
								{
									if (foundRule.LayoutAnswers == null)
										foundRule.LayoutAnswers = new QAPairList();

									// Layout answers carry only the question and answer, with no
									// group or ordering data.
									foundRule.LayoutAnswers.Add(new QAPair(DBFactory.GetGUID(providerType, rd.GetValue(1)), DBFactory.GetGUID(providerType, rd.GetValue(2)))
									{
										QuestionLevel = QAPairQuestionLevel.Layout
									});
								}
							}
						}

						sql = "SELECT RuleID, GrillePatternID FROM NomenclatureMappingRulesToGrillePatterns" + options + " WHERE VersionID = @VersionID";

						cmd.CommandText = sql;

						using (IDataReader rd = cmd.ExecuteReader())
						{
							while (rd.Read())
							{
								int ruleID = Convert.ToInt32(rd.GetValue(0));

								NomenclatureMappingRule foundRule;

								if (ruleMap.TryGetValue(ruleID, out foundRule))
								{
									// A rule holds a single grille pattern, so when several rows
									// name the same rule, the last row read wins.
									foundRule.GrillePatternAnswer = Convert.ToInt32(rd.GetValue(1));
								}
							}
						}
					}

					if (eDBSchemaVersion >= DBSchemaVersions.RELEASE_2008_03_V5_0_4_v91)
					{
						sql = "SELECT RuleID, GrilleAppID FROM NomenclatureMappingRulesToGrilleApps" + options + " WHERE VersionID = @VersionID";

						cmd.CommandText = sql;

						using (IDataReader rd = cmd.ExecuteReader())
						{
							while (rd.Read())
							{
								int ruleID = Convert.ToInt32(rd.GetValue(0));

								NomenclatureMappingRule foundRule;

								if (ruleMap.TryGetValue(ruleID, out foundRule))
								{
									// As with grille patterns, the last row read for a rule sets
									// its single grille app.
									foundRule.GrilleAppAnswer = Convert.ToInt32(rd.GetValue(1));
								}
							}
						}
					}

				}
			}

			// An empty list is returned when the version has no rules, and no child query is run
			// in that case.
			return rules;
		}
	}
}
