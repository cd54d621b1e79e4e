/*
 * Loads configurator lookup data from the local database connection `pplusConn`: answers for a
 * wrap question, limitation values, call-size answer pairs, extra-dimension target values, drawing
 * offsets and window set or window standards. It also creates library objects through the class
 * factory `moClassFactory`. Most lookups first compare `m_eCurrentSchemaVersion` against a minimum
 * and return an empty list on older schemas. They then take `m_oLocker`, try a per-kind cache
 * keyed by the request parameters, and only on a miss build SQL by string concatenation, map each
 * row to a typed object and store the finished list. PK libraries go through a brand-specific PK
 * cache that evicts the least recently used entries after each addition.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.User;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    /////////////////////////
    // NOTE: When doing a find and replace in this class, do not touch any references to "IDataAccess" when replacing "DataAccess"
    /////////////////////////
    public partial class LocalDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
        #region Loading Non Masterfile Data

        /// <summary>
        /// Appends one Answer per row linked to the question for this wrap, in AnswerOrder, to
        /// whatever `question.Answers` already holds. It also sets `question.HasHelp` when any
        /// answer carries a non-blank help image. It does not take `m_oLocker`, unlike the cached
        /// lookups below.
        /// </summary>
        private void LoadWrapAnswers(Question question, int WrapID)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadWrapAnswers");
            string sql = "SELECT WrappingAnswers.* ";
            // Info-link columns exist only from schema 6.6, so the SELECT fragment and the later
            // AddInfoLinks call share the same version test.
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_6_6)
            {
                sql += DataAccessStatic.AddInfoLinksSelect("WrappingAnswers");
            }
            if (DataAccessStatic.HasAnswerHoverText(m_eCurrentSchemaVersion))
            {
                // The WAHD alias is only valid because the LEFT OUTER JOIN below is added under
                // the same condition; adding one without the other would make the query fail.
                sql += ", WAHD.Text ";
            }
            sql += "FROM ((WrappingAnswers INNER JOIN WrapQuestionsToAnswers ON WrappingAnswers.AnswerID = WrapQuestionsToAnswers.AnswerID) INNER JOIN WrappingQuestions ON WrapQuestionsToAnswers.QuestionID = WrappingQuestions.QuestionID) ";
            if (DataAccessStatic.HasAnswerHoverText(m_eCurrentSchemaVersion))
            {
                // A left outer join keeps answers that have no hover row; their Text is null,
                // which the check near the end of the loop skips.
                sql += "LEFT OUTER JOIN WrappingAnswersHoverData WAHD ON WrappingAnswers.AnswerID = WAHD.AnswerID ";
            }
            // The GUID literal form depends on the provider, so it comes from
            // `DBFactory.GetGuidSyntax` rather than being quoted here.
            sql += "WHERE (((WrapQuestionsToAnswers.WrapID)=" + WrapID.ToString() + ") AND ((WrapQuestionsToAnswers.QuestionID) = " + DBFactory.GetGuidSyntax(m_ProviderType, question.QuestionID) + ")) ";
            sql += "ORDER BY WrappingAnswers.AnswerOrder ";
            using (DbCommand cmd1 = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
            {
                cmd1.CommandType = CommandType.Text;
                using (DbDataAdapter da = DBFactory.GetDataAdapter(m_ProviderType, cmd1))
                {
                    DataSet ds1 = new DataSet();
                    da.Fill(ds1);

                    // With no matching rows, the question is left exactly as it was.
                    if (ds1.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in ds1.Tables[0].Rows)
                        {
                            Answer answer = new Answer();

                            // Going through ToString lets the same parse work whether the provider
                            // returns the ID as a Guid or as text.
                            answer.ID = new Guid(row["AnswerID"].ToString());

                            if (!row.IsNull("HelpImage"))
                            {
                                // HasHelp is only ever set to true here; a blank image after
                                // trimming leaves it unchanged.
                                answer.HelpImage = ((string)row["HelpImage"]).Trim();
                                if (answer.HelpImage.Length > 0)
                                    question.HasHelp = true;
                            }
                            if (!row.IsNull("HelpDescription"))
                            {
                                // Translation is looked up by table, answer ID and column name, so
                                // each translated column passes its own column name.
                                answer.HelpDescription = DataAccessStatic.Translate(row["HelpDescription"].ToString(), TranslationTables.WrappingAnswers, answer.ID.ToString(), "HelpDescription", m_bEnableTranslator, m_oTranslator).Trim();
                            }

                            answer.DisplayName = DataAccessStatic.Translate(row["DisplayName"].ToString(), TranslationTables.WrappingAnswers, answer.ID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);

                            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_6_6)
                            {
                                DataAccessStatic.AddInfoLinks("WrappingAnswers", answer, row, TranslationTables.WrappingAnswers, answer.ID.ToString(), m_bEnableTranslator, m_oTranslator);
                            }

                            // The fallback uses the raw DisplayName column, not the translated
                            // `answer.DisplayName`, so BackendName stays untranslated.
                            if (!row.IsNull("BackendName"))
                                answer.BackendName = (string)row["BackendName"];
                            else
                                answer.BackendName = (string)row["DisplayName"];

                            // Indexing a DataRow by a column the query did not return throws, so
                            // the catch leaves CustomReportValue unset when the table lacks that
                            // column.
                            try
                            {
                                if (!row.IsNull("CustomReportValue"))
                                    answer.CustomReportValue = (string)row["CustomReportValue"];
                            }
                            catch { } // CustomReportValue field didn't exist locally

                            if (!row.IsNull("FloatValue"))
                            {
                                // The value is read as double and then narrowed to float; a null
                                // column leaves FloatValue at its default.
                                Double d = Convert.ToDouble(row["FloatValue"]);
                                answer.FloatValue = (float)d;
                            }

                            // A null StringValue is still passed through Translate, and the
                            // property is assigned only when the result is non-null, so it
                            // otherwise keeps its default.
                            string sStringValue = (row["StringValue"] != DBNull.Value) ? row["StringValue"].ToString() : null;
                            sStringValue = DataAccessStatic.Translate(sStringValue, TranslationTables.WrappingAnswers, answer.ID.ToString(), "StringValue", m_bEnableTranslator, m_oTranslator);
                            if (sStringValue != null)
                            {
                                answer.StringValue = sStringValue;
                            }

                            // Visible is stored as an integer; any non-zero value such as 1 gives
                            // true and 0 gives false. DefaultVisible keeps the loaded state
                            // alongside Visible.
                            bool bVisible = System.Convert.ToBoolean(System.Convert.ToInt32(row["Visible"]));
                            answer.Visible = bVisible;
                            answer.DefaultVisible = bVisible;

                            // The schema test is repeated because the Text column is present in
                            // the row only when it was selected above.
                            if (DataAccessStatic.HasAnswerHoverText(m_eCurrentSchemaVersion) && !row.IsNull("Text"))
                            {
                                answer.HoverText = DataAccessStatic.Translate(row["Text"].ToString(), TranslationTables.WrappingAnswersHoverData, answer.ID.ToString(), "Text", m_bEnableTranslator, m_oTranslator);
                            }

                            question.Answers.Add(answer);
                        }
                    } // if (ds1.Tables[0].Rows.Count > 0)
                } // using (DbDataAdapter da = DBFactory.GetDataAdapter(m_ProviderType, cmd1))
            } // using (DbCommand cmd1 = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
        }
        #endregion

        #region COMPONENT CREATION

        /// <summary>
        /// Asks the class factory for the "mullwindowgroup" object, keyed by the wrap ID as text
        /// and the current brand.
        /// </summary>
        public object GetMullWindowGroupClass(int WrapID)
        {
            return moClassFactory.GetObject("mullwindowgroup", WrapID.ToString(), m_iCurrentBrandID);
        }

        /// <summary>
        /// A caller counts as internal only when a user is loaded, the database is not a PK vendor
        /// database and the user is a manufacturer; with no user the lookup is external.
        /// </summary>
        public LimitationValueList GetLimitationValues(int SeriesID, ProductTypes PType, WindowTypes Shape, ProductTypes BasePType, ProductConfigurations PConf)
        {
            bool internalUser = oUser != null && (!IsPKVendorDatabase && oUser.Manufacturer);
            return GetLimitationValues(SeriesID, PType, Shape, BasePType, PConf, internalUser);
        }

        public LimitationValueList GetLimitationValues(int SeriesID, ProductTypes PType, WindowTypes Shape, ProductTypes BasePType, ProductConfigurations PConf, bool InternalUser)
        {
            // Schemas before 6 get a fresh empty list that is never cached.
            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version_6)
                return new LimitationValueList();

            // The lock serialises the cache check, the query on the shared connection and the
            // cache insert, so two callers cannot build the same key at once.
            lock (m_oLocker)
            {
                // The cache key joins every filter with "|", e.g. series 12, product type 3, shape
                // 1, base type 0, configuration 2 for an internal user gives "12|3|1|0|2|True".
                string s = SeriesID.ToString() + "|" + Convert.ToInt32(PType) + "|" + Convert.ToInt32(Shape) + "|" + Convert.ToInt32(BasePType) + "|" + Convert.ToInt32(PConf) + "|" + InternalUser.ToString();

                LimitationValueList lvl = m_LimValCache.GetData(s);
                if (lvl == null)
                {
                    lvl = new LimitationValueList();

                    string seriesId = SeriesID.ToString();
                    string productType = ((int)PType).ToString();
                    string shape = ((int)Shape).ToString();
                    string productConfig = ((int)PConf).ToString();
                    string baseProductType = ((int)BasePType).ToString();
                    // Zero is the wildcard: each filter below matches the requested value or 0. A
                    // request for series 12 therefore also picks up rows stored with SeriesID 0.
                    string wildCard = 0.ToString();

                    string sql = "SELECT lv.*, lim.BackendName, lim.LimitationType FROM LimitationValues as lv INNER JOIN Limitations as lim on lv.LimitationID = lim.ID WHERE ";
                    sql += " (SeriesID = " + seriesId + " OR SeriesID = " + wildCard + ")";
                    sql += " AND (ProductTypeID = " + productType + " OR ProductTypeID = " + wildCard + ")";
                    sql += " AND (ShapeID = " + shape + " OR ShapeID = " + wildCard + ")";
                    sql += " AND (ProductConfigurationID = " + productConfig + " OR ProductConfigurationID = " + wildCard + ")";
                    sql += " AND (BaseProductTypeID = " + baseProductType + " OR BaseProductTypeID = " + wildCard + ")";
                    //add check based on internal vs external users
                    sql += " AND lim.UserType = " + (InternalUser ? "1" : "0");

                    // Each row becomes a LimitationValue carrying its limitation's BackendName and
                    // LimitationType from the joined Limitations table.
                    using (DbCommand cmdInner = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                    {
                        using (DbDataReader rd = cmdInner.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                LimitationValue lv;
                                // The value is built from the row ID, the limitation ID and the
                                // limitation's backend name; the remaining columns are copied back
                                // as the stored, possibly wildcard, values.
                                lv = new LimitationValue(Convert.ToInt32(rd["ID"]), Convert.ToInt32(rd["LimitationID"]), (string)rd["BackendName"]);
                                lv.SeriesID = Convert.ToInt32(rd["SeriesID"]);
                                lv.Shape = (WindowTypes)Convert.ToInt32(rd["ShapeID"]);
                                lv.ProductType = (ProductTypes)Convert.ToInt32(rd["ProductTypeID"]);
                                lv.BaseProductType = (ProductTypes)Convert.ToInt32(rd["BaseProductTypeID"]);
                                lv.ProductConfiguration = (ProductConfigurations)Convert.ToInt32(rd["ProductConfigurationID"]);
                                lv.Value = (string)rd["LimitationValue"];
                                lv.LimitationType = (LimitationTypes)Convert.ToInt32(rd["LimitationType"]);
                                lvl.Add(lv);
                            }
                        }
                        // The list is stored even when the query returned nothing, so later calls
                        // with the same key can be answered from the cache.
                        m_LimValCache.AddData(lvl, s);
                    }
                }
                return lvl;
            }
        }

        /// <summary>
        /// Returns the pairs of call-height and call-width answer IDs stored for a window short
        /// description, caching them per description in `m_CallSizeCache`.
        /// </summary>
        public CallWidthToCallHeightList GetWindowCallSizeAnswers(string ShortDescription)
        {
            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version_6)
                return new CallWidthToCallHeightList();

            lock (m_oLocker)
            {
                CallWidthToCallHeightList SizeList = m_CallSizeCache.GetData(ShortDescription);
                if (SizeList == null)
                {
                    SizeList = new CallWidthToCallHeightList();

                    // MeetsEgress exists only from schema 6.8, so it is both selected and read
                    // under this flag.
                    bool includeMeetsEgress = m_eCurrentSchemaVersion >= DBSchemaVersions.Version_6_8;

                    string sql = "SELECT CallHeightAnswerID, CallWidthAnswerID" + (includeMeetsEgress ? ", MeetsEgress" : string.Empty) + " FROM WindowCallSizeAnswers";
                    // Single quotes are doubled so the description fits inside a SQL string
                    // literal, e.g. Bay's becomes 'Bay''s'; a null description is matched as an
                    // empty string.
                    sql += " WHERE ShortDescription = '" + (ShortDescription ?? string.Empty).Replace("'", "''") + "'";
                    using (DbCommand cmdInner = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                    {
                        using (DbDataReader rd = cmdInner.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                CallWidthToCallHeight cwch = new CallWidthToCallHeight();
                                // Columns are read by position, so the SELECT order (height,
                                // width, then MeetsEgress) must stay as written.
                                cwch.HeightAnswerID = new Guid(rd[0].ToString());
                                cwch.WidthAnswerID = new Guid(rd[1].ToString());
                                // A null MeetsEgress leaves the property at its default.
                                if (includeMeetsEgress && rd[2] != DBNull.Value)
                                {
                                    cwch.MeetsEgress = Convert.ToBoolean(rd[2]);
                                }
                                SizeList.Add(cwch);
                            }
                        }
                        // The cache key is the raw ShortDescription, not the escaped text used in
                        // the SQL.
                        m_CallSizeCache.AddData(SizeList, ShortDescription);
                    }
                }
                return SizeList;
            }
        }

        /// <summary>
        /// Gets WindowsetCallSizeAnswers
        /// </summary>
        public CallWidthToCallHeightList GetWindowsetCallSizeAnswers(string ShortDescription)
        {
            // The window set variant needs schema 6.8.7, uses its own cache
            // `m_WindowsetCallSizeCache` and never reads MeetsEgress.
            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version_6_8_Dot_7)
                return new CallWidthToCallHeightList();

            lock (m_oLocker)
            {
                CallWidthToCallHeightList SizeList = m_WindowsetCallSizeCache.GetData(ShortDescription);
                if (SizeList == null)
                {
                    SizeList = new CallWidthToCallHeightList();

                    string sql = "SELECT CallHeightAnswerID, CallWidthAnswerID FROM WindowsetCallSizeAnswers";
                    sql += " WHERE ShortDescription = '" + (ShortDescription ?? string.Empty).Replace("'", "''") + "'";
                    using (DbCommand cmdInner = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                    {
                        using (DbDataReader rd = cmdInner.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                CallWidthToCallHeight cwch = new CallWidthToCallHeight();
                                cwch.HeightAnswerID = new Guid(rd[0].ToString());
                                cwch.WidthAnswerID = new Guid(rd[1].ToString());
                                SizeList.Add(cwch);
                            }
                        }
                        m_WindowsetCallSizeCache.AddData(SizeList, ShortDescription);
                    }
                }
                return SizeList;
            }
        }

        /// <summary>
        /// Returns answer IDs with their target float values for one description and one
        /// measurement kind.
        /// </summary>
        public DimensionAnswerTargetValueList GetWindowExtraDimensionCallSizeAnswers(string ShortDescription, MeasurementTypes TargetDimensionKind)
        {
            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version_6)
                return new DimensionAnswerTargetValueList();

            lock (m_oLocker)
            {
                // The key pairs the description with the enum's name, e.g. description A1 and a
                // kind named X give "A1:X", so different kinds never share an entry.
                string hashKey = ShortDescription + ":" + TargetDimensionKind.ToString();
                //check cache
                DimensionAnswerTargetValueList SizeList = m_ExtraCallSizeCache.GetData(hashKey);
                if (SizeList == null)
                {
                    SizeList = new DimensionAnswerTargetValueList();
                    string sql = "SELECT AnswerID, TargetDimensionFloatValue FROM WindowDimensionAnswersToTargetDimensionValue";
                    // The SQL compares the kind by its integer value while the cache key uses its
                    // name; both come from the same argument.
                    sql += " WHERE ShortDescription = '" + (ShortDescription ?? string.Empty).Replace("'", "''") + "' AND TargetDimensionKind = " + (int)TargetDimensionKind;

                    using (DbCommand cmdInner = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                    {
                        using (DbDataReader rd = cmdInner.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                DimensionAnswerTargetValue dat = new DimensionAnswerTargetValue();
                                dat.AnswerID = new Guid(rd[0].ToString());
                                // A null target value still adds the answer, with TargetValue left
                                // at its default.
                                if (rd[1] != DBNull.Value)
                                {
                                    dat.TargetValue = Convert.ToSingle(rd[1]);
                                }
                                SizeList.Add(dat);
                            }
                        }
                        //register in cache
                        m_ExtraCallSizeCache.AddData(SizeList, hashKey);
                    }
                }
                return SizeList;
            }
        }

        /// <summary>
        /// Goes through the cached getter, so a first call also fills the cache; the result is true
        /// when at least one row exists.
        /// </summary>
        public bool HasWindowExtraDimensionCallSizeAnswers(string ShortDescription, MeasurementTypes TargetDimensionKind)
        {
            bool bFound = false;
            DimensionAnswerTargetValueList sizeList = GetWindowExtraDimensionCallSizeAnswers(ShortDescription, TargetDimensionKind);
            if (sizeList.Count > 0)
            {
                bFound = true;
            }

            return bFound;
        }

        /// <summary>
        /// Drawing offsets need schema 7 and are filtered with the same 0-wildcard rule as
        /// limitation values, but with no user-type filter.
        /// </summary>
        public DrawingOffsetList GetDrawingOffsets(int SeriesID, ProductTypes PType, WindowTypes Shape, ProductTypes BasePType, ProductConfigurations PConf)
        {
            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version_7)
                return new DrawingOffsetList();

            lock (m_oLocker)
            {
                // Same key layout as limitation values minus the user flag, e.g. "12|3|1|0|2".
                string s = SeriesID + "|" + (int)PType + "|" + (int)Shape + "|" + (int)BasePType + "|" + (int)PConf;

                DrawingOffsetList dol = m_OffsetCache.GetData(s);
                if (dol == null)
                {
                    dol = new DrawingOffsetList();

                    string seriesId = SeriesID.ToString();
                    string productType = ((int)PType).ToString();
                    string shape = ((int)Shape).ToString();
                    string productConfig = ((int)PConf).ToString();
                    string baseProductType = ((int)BasePType).ToString();
                    string wildCard = 0.ToString();

                    string sql = "SELECT dof.*, doft.BackendName FROM DrawingOffsets as dof INNER JOIN DrawingOffsetTypes as doft on dof.OffsetTypeID = doft.ID WHERE ";
                    sql += " (SeriesID = " + seriesId + " OR SeriesID = " + wildCard + ")";
                    sql += " AND (ProductTypeID = " + productType + " OR ProductTypeID = " + wildCard + ")";
                    sql += " AND (ShapeID = " + shape + " OR ShapeID = " + wildCard + ")";
                    sql += " AND (ProductConfigurationID = " + productConfig + " OR ProductConfigurationID = " + wildCard + ")";
                    sql += " AND (BaseProductTypeID = " + baseProductType + " OR BaseProductTypeID = " + wildCard + ")";

                    using (DbCommand cmdInner = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                    {
                        using (DbDataReader rd = cmdInner.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                DrawingOffset dof;
                                // An offset is identified by its offset type ID and that type's
                                // BackendName from DrawingOffsetTypes.
                                dof = new DrawingOffset(Convert.ToInt32(rd["OffsetTypeID"]), (string)rd["BackendName"]);
                                dof.SeriesID = Convert.ToInt32(rd["SeriesID"]);
                                dof.Shape = (WindowTypes)Convert.ToInt32(rd["ShapeID"]);
                                dof.ProductType = (ProductTypes)Convert.ToInt32(rd["ProductTypeID"]);
                                dof.BaseProductType = (ProductTypes)Convert.ToInt32(rd["BaseProductTypeID"]);
                                dof.ProductConfiguration = (ProductConfigurations)Convert.ToInt32(rd["ProductConfigurationID"]);
                                // OffsetValue is read as a single-precision number.
                                dof.Value = Convert.ToSingle(rd["OffsetValue"]);

                                dol.Add(dof);
                            }
                        }

                        m_OffsetCache.AddData(dol, s);
                    }
                }

                return dol;
            }
        }

        /// <summary>
        /// Local access has no workstation data, so any call throws.
        /// </summary>
        [Obsolete]
        public object GetAllWorkStations(int type)
        {
            throw new NotImplementedException("GetAllWorkStations is not implemented in local data access");
        }

        /// <summary>
        /// Returns the lazily created shared library object from GetLibraryClass.
        /// </summary>
        public object GetLibrary()
        {
            return GetLibraryClass();
        }

        /// <summary>
        /// Looks up a PK library by ID and class name in the current brand's PK cache. On a miss it
        /// loads the library from the class factory and registers it in the cache.
        /// </summary>
        public object GetPKLibrary(int ID, string ClassName)
        {
            AVSAPKLibrary lib = null;
            PKCachedData pkCacheData = DataAccessStatic.GetPKDataCache(m_oPKDataCache, m_iCurrentBrandID);
            // A hit needs a brand cache, an existing ID/class pair and CreatingPKCache off; while
            // the cache is being built every call loads a fresh library.
            if (!CreatingPKCache && pkCacheData != null && pkCacheData.PKLibraryCacheClass.ContainsKeyPair(ID, ClassName))
            {
                lib = (AVSAPKLibrary)pkCacheData.PKLibraryCacheClass[ID][ClassName].PKLibrary;
                DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.PKLibrary, ID + "/" + ClassName, true, lib, m_oAppConfig, CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
            }
            else
            {
                // we missed, so load it manually
                lib = GetPKLibraryClass(ID, ClassName);

                // add it to the cache
                if (pkCacheData != null && !pkCacheData.PKLibraryCacheClass.ContainsKeyPair(ID, ClassName))
                {
                    // Misses are logged only when the entry is about to be added; a reload of an
                    // already cached pair while CreatingPKCache is on neither logs nor replaces
                    // it.
                    DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.PKLibrary, ID + "/" + ClassName, false, lib, m_oAppConfig, CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
                    
                    // The cache is two-level, ID first and then class name, so the inner list is
                    // created on the first class for an ID.
                    if (!pkCacheData.PKLibraryCacheClass.ContainsKey(ID))
                        pkCacheData.PKLibraryCacheClass.Add(ID, new PKLibraryCacheInfoList(null));

                    pkCacheData.PKLibraryCacheClass[ID].Add(ClassName, new PKLibraryCacheInfo(lib, null, -1, ID, ClassName, m_iCurrentBrandID));

                    DataAccessStatic.LogPKCacheClassAdd(PKDLLTypes.PKLibrary, ID + "/" + ClassName, lib, m_oAppConfig, m_iCurrentBrandID, -1);

                    // The entry is also added to the global list that
                    // EvictLeastRecentlyUsedPKLibraries works from.
                    m_oPKDataCache.AllCachedPKLibraries.Add(pkCacheData.PKLibraryCacheClass[ID][ClassName]);

                    // Eviction runs after each addition and may remove other cached libraries to
                    // keep the cache within its limits.
                    m_oPKDataCache.EvictLeastRecentlyUsedPKLibraries();
                }
            }

            // The loaded library is returned even when it was not cached, including when no brand
            // cache exists.
            return lib;
        }


        /// <summary>
        /// Creates a PK library through the factory using the "pklibrary" key, the ID as text, the
        /// class name and the current brand.
        /// </summary>
        private AVSAPKLibrary GetPKLibraryClass(int ID, string ClassName)
        {
            return (AVSAPKLibrary)(moClassFactory.GetObject("pklibrary", ID.ToString(), ClassName, m_iCurrentBrandID));
        }

        /// <summary>
        /// The library is created once and reused; if the factory returns null, the next call tries
        /// again.
        /// </summary>
        private AVSALibrary GetLibraryClass()
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetLibraryClass");
            if (libraryobject == null)
            {
                libraryobject = (AVSALibrary)(moClassFactory.GetObject("library", m_iCurrentBrandID));
                if (libraryobject != null)
                {
                    // Wires the new library to this data access, the app config, user, client
                    // info, quote and property bag so it can call back into the same context.
                    libraryobject.ParadigmPlusAppConfig = m_oAppConfig;
                    libraryobject.DebugMode = debugmode;
                    libraryobject.RemoteMode = false;
                    libraryobject.clientInfo = oClientInfo;
                    libraryobject.DataAccess = this;
                    libraryobject.UserObject = oUser;
                    libraryobject.paradigmPerformanceList = ppl;
                    libraryobject.PropertyBag = m_ahPropertyBag;

                    libraryobject.Quote = m_oQuote;
                    libraryobject.InSunRoomConfigurator = InSunRoomConfigurator;

                }
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return libraryobject;
        }

        #endregion

        #region DATA ACCESS
        #region Available Stocking Units
        /// <summary>
        /// Returns legacy standards from windowsetstandards followed by new standards from
        /// windowsetstandards2, each ordered by name. New standards whose group name is listed in
        /// ExcludedGroups are left out; a null ExcludedGroups applies no filter.
        /// </summary>
        public ZALDETIAArrayList3 GetAllWindowSetStandards(int WSID, ZALDETIAArrayList ExcludedGroups)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetAllWindowSetStandards");
                StandardList al = new StandardList();
                Standard aStd;
                double tmpValue;
                ZALDETIAArrayList ExcludedGroupIDs = new ZALDETIAArrayList();
                if (ExcludedGroups != null)
                {
                    //first get all the groupIDS
                    foreach (string name in ExcludedGroups as ArrayList)
                    {
                        // One query per excluded name, matched within this window set only; a name
                        // with no group rows adds nothing to the exclusion list.
                        string sql = "select groupid from WindowSetStandardGroup where GroupName = '" + (name ?? string.Empty).Replace("'", "''") + "' and WindowSetID = " + WSID.ToString();
                        using (DbCommand cmd1 = DBFactory.GetCommand(m_ProviderType, sql, pplusConn))
                        {
                            cmd1.CommandType = CommandType.Text;
                            using (DbDataAdapter da = DBFactory.GetDataAdapter(m_ProviderType, cmd1))
                            {
                                DataSet ds1 = new DataSet();
                                da.Fill(ds1);
                                if (ds1.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow dr in ds1.Tables[0].Rows)
                                    {
                                        ExcludedGroupIDs.Add(new Guid(dr[0].ToString()));
                                    }
                                }
                            }
                        }
                    }
                }

                // The first query asks for VisibleInConfigurator and NumberWide. If it throws, the
                // retry below drops those columns, and columnFound stays false so the row loop
                // does not read them.
                string sqlString1 = "select standardid, width, height, name, hashvalue, VisibleInConfigurator, numberwide from windowsetstandards where wsid = " + WSID.ToString() + " order by name";
                using (DbCommand cmd3 = DBFactory.GetCommand(m_ProviderType, sqlString1, pplusConn))
                {
                    cmd3.CommandType = CommandType.Text;
                    IDataReader rs = null;
                    bool columnFound = false;
                    try
                    {
                        rs = cmd3.ExecuteReader();
                        columnFound = true;
                    }
                    catch
                    {
                        cmd3.CommandText = "select standardid, width, height, name, hashvalue from windowsetstandards where wsid = " + WSID.ToString() + " order by name";
                        rs = cmd3.ExecuteReader();
                    }
                    // Disposes whichever reader was opened, from the full or the reduced query.
                    using (rs)
                    {
                        // legacy standards
                        while (rs.Read())
                        {
                            aStd = new Standard();

                            // Height and width are read as doubles and narrowed to float.
                            Double d = Convert.ToDouble(rs["height"]);
                            aStd.Height = (float)d;

                            d = Convert.ToDouble(rs["Width"]);
                            aStd.Width = (float)d;

                            aStd.ID = new Guid(rs["StandardID"].ToString());
                            aStd.Name = (string)rs["Name"];
                            aStd.standardType = StandardTypes.LegacyStandard;
                            aStd.HashCode = Convert.ToInt32(rs["HashValue"]);
                            // NumberWide is read first; a null VisibleInConfigurator leaves
                            // Visible at the Standard default, and any exception in the block
                            // forces Visible true, possibly with NumberWide unset.
                            if (columnFound)
                            {
                                try
                                {
                                    aStd.NumberWide = Convert.ToInt32(rs["NumberWide"]);
                                    //if the field isn't there/the user didn't map it to the field in the wrong, keep this on as a default
                                    if (rs["VisibleInConfigurator"] != DBNull.Value)
                                    {
                                        if (Convert.ToInt32(rs["VisibleInConfigurator"]) == 1)
                                        {
                                            aStd.Visible = true;
                                        }
                                        else
                                        {
                                            aStd.Visible = false;
                                        }
                                    }
                                }
                                catch
                                {
                                    aStd.Visible = true;
                                }
                            }
                            else
                            {
                                // Rows from the reduced query are visible, since there is no
                                // VisibleInConfigurator value to say otherwise.
                                aStd.Visible = true;
                            }
                            // Legacy standards are added before any new standard, so the combined
                            // list is sorted by name only within each group.
                            al.Add(aStd);
                        }
                    }
                }
                //new standards
                try
                {
                    // The whole new-standards step is wrapped in a catch that ignores failures, so
                    // the legacy standards are still returned, plus any new rows added before the
                    // failure.
                    string sqlStr = "select standardid, width, height, name, hashcode, numberwide from windowsetstandards2 where wsid = " + WSID.ToString();
                    // Builds "GroupID not in(g1,g2)" with a comma after every ID but the last,
                    // e.g. two excluded groups give two provider-formatted GUIDs separated by one
                    // comma.
                    if (ExcludedGroupIDs.Count > 0)
                    {
                        sqlStr += " and GroupID not in(";
                        //add the list in here
                        for (int j = 0; j < ExcludedGroupIDs.Count; j++)
                        {
                            // Stored IDs are reparsed from text before being formatted for the
                            // provider.
                            Guid tmpGuid = new Guid(ExcludedGroupIDs[j].ToString());
                            if (j == ExcludedGroupIDs.Count - 1)
                            {
                                sqlStr += DBFactory.GetGuidSyntax(m_ProviderType, tmpGuid);
                            }
                            else
                            {
                                sqlStr += DBFactory.GetGuidSyntax(m_ProviderType, tmpGuid) + ",";
                            }
                        }
                        sqlStr += ")";
                    }
                    sqlStr += " order by name";

                    using (DbCommand cmd1 = DBFactory.GetCommand(m_ProviderType, sqlStr, pplusConn))
                    {
                        cmd1.CommandType = CommandType.Text;
                        using (DbDataReader rd = cmd1.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                aStd = new Standard();

                                tmpValue = Convert.ToDouble(rd["height"]);
                                aStd.Height = Convert.ToSingle(tmpValue);

                                tmpValue = Convert.ToDouble(rd["Width"]);
                                aStd.Width = Convert.ToSingle(tmpValue);

                                aStd.ID = new Guid(rd["StandardID"].ToString());
                                aStd.Name = (string)rd["Name"];
                                aStd.standardType = StandardTypes.NewStandard;
                                // The new table names its hash column HashCode, whereas the legacy
                                // table uses HashValue.
                                aStd.HashCode = Convert.ToInt32(rd["HashCode"]);
                                aStd.NumberWide = Convert.ToInt32(rd["NumberWide"]);
                                // New standards are always visible, as their query has no
                                // visibility column.
                                aStd.Visible = true;
                                al.Add(aStd);
                            }
                        }
                    }
                }
                catch
                { }

                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return al;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// DateTime.MinValue marks an unset effective date, in which case today's local date at
        /// midnight is used.
        /// </summary>
        public DateTime EffectiveOrCurrentDate
        {
            get
            {
                return dtEffectiveDate != DateTime.MinValue ? dtEffectiveDate : DateTime.Today;
            }
        }

        /// <summary>
        /// Returns every standard for the window ID, ordered by name, through the overload that
        /// runs the given SQL.
        /// </summary>
        public ZALDETIAArrayList3 GetAllWindowStandards(int WID)
        {
            string sql = "SELECT * FROM WindowStandards WHERE WindowStandards.WID = " + WID.ToString() + " ORDER BY WindowStandards.Name";
            return GetAllWindowStandards(sql);
        }

        /// <summary>
        /// From schema 6.1, standards are limited through their group to an exact series, product
        /// type, shape and base product type. A group matches the product configuration when its
        /// ProductConfigID equals the request or is null. Older schemas ignore these filters and
        /// return all standards for the window.
        /// </summary>
        public ZALDETIAArrayList3 GetAllWindowStandards(int WID, int SeriesID, int ProductTypeID, int ShapeID, int BaseProductTypeID, int ProductConfigID)
        {
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version_6_1)
            {
                string sql = "SELECT WindowStandards.* FROM WindowStandards INNER JOIN WindowStandardGroups on WindowStandardGroups.GroupID = WindowStandards.GroupID " +
                    "WHERE WindowStandards.WID = " + WID.ToString() + " AND WindowStandardGroups.SeriesID = " + SeriesID.ToString() + " AND WindowStandardGroups.ProductTypeID = " + ProductTypeID.ToString() +
                    " AND WindowStandardGroups.ShapeID = " + ShapeID.ToString() + " AND WindowStandardGroups.BaseProductTypeID = " + BaseProductTypeID.ToString() + " AND (WindowStandardGroups.ProductConfigID = " + ProductConfigID.ToString() + " OR WindowStandardGroups.ProductConfigID IS NULL) ORDER BY WindowStandards.Name";
                return GetAllWindowStandards(sql);
            }
            else
                return GetAllWindowStandards(WID);
        }
    }
}
