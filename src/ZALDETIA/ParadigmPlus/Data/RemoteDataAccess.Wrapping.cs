/*
 * Builds the wrapping-related objects for a remote data session: drawing offsets, wrapping
 * question groups with their answers, and the mull window group, library, common and window group
 * objects the configurator works with. Each database read picks either a stored procedure or
 * inline SQL text by comparing m_eCurrentSchemaVersion against DataAccessSchema levels, and
 * several columns are read only when the schema is new enough. GetMullWindowGroup is the main
 * path. It gets a common object, takes the wrapping object from the PK data cache or the class
 * factory, and wires both to one shared library object. It then fills the question groups from a
 * per-WrapID cache, from GetWrappingQuestions or from XML. m_sLocker guards the offset cache and
 * most object construction, and m_NoPkDLLs replaces each class factory lookup with a built-in
 * default class.
 */
namespace ZALDETIA.ParadigmPlus.Data
{
    using ZALDETIA.CommonLibrary;
    using ZALDETIA.ParadigmPlus;
    using RaptorDB;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Runtime.Caching;

    public partial class RemoteDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
		/// <summary>
		/// Returns every drawing offset row whose series, product type, shape, configuration and
		/// base product type each equal the argument or equal 0, and memoises the result per
		/// argument combination in m_OffsetCache. All matching rows are returned; this method does
		/// not choose between a row for the exact value and a row holding 0.
		/// </summary>
		public DrawingOffsetList GetDrawingOffsets(int SeriesID, ProductTypes PType, WindowTypes Shape, ProductTypes BasePType, ProductConfigurations PConf)
		{
			// On a schema older than DrawingOffsets the caller gets a new empty list and nothing
			// is cached, so this check runs again on every call.
			if (m_eCurrentSchemaVersion < DataAccessSchema.DrawingOffsets)
			{
				return new DrawingOffsetList();
			}

			// The lock makes the cache lookup, the query and the cache insert one step, so two
			// threads asking for the same key cannot both query and both add.
			lock (m_sLocker)
			{
				// The key is the five values as integers joined by "|". For example, SeriesID 12,
				// PType 3, Shape 1, BasePType 0 and PConf 2 give "12|3|1|0|2"; note that PConf
				// comes before BasePType in the key.
				string sCacheKey = SeriesID + "|" + (int)PType + "|" + (int)Shape + "|" + (int)BasePType + "|" + (int)PConf;
				DrawingOffsetList oRet = m_OffsetCache.GetData(sCacheKey);
				if (oRet == null)
				{
					oRet = new DrawingOffsetList();

					string sSeriesID = SeriesID.ToString();
					string sPType = ((int)PType).ToString();
					string sShape = ((int)Shape).ToString(); 
					string sPConf = ((int)PConf).ToString();
					string sBPType = ((int)BasePType).ToString();
					
                    // This "0" stands in for a column a row leaves unspecified; both query
                    // branches match a column when it equals the argument or equals this value.
                    string sNoData = 0.ToString();

                    using (SqlConnection pplusConn = this.GetSQLConnection())
                    {
                        SqlCommand cmd;
				
                        // From Series_Optimization on, the filter lives in the GetDrawingOffsets
                        // stored procedure, which receives the values as strings plus five
                        // parameters carrying the 0 value; older schemas build the matching WHERE
                        // clause inline.
                        if (m_eCurrentSchemaVersion >= DataAccessSchema.Series_Optimization)
                        {
                            cmd = new SqlCommand("GetDrawingOffsets", pplusConn);
                            cmd.CommandType = CommandType.StoredProcedure;

                            cmd.Parameters.AddWithValue("@SeriesID", sSeriesID);
                            cmd.Parameters.AddWithValue("@ProductTypeID", sPType);
                            cmd.Parameters.AddWithValue("@ShapeID", sShape);
                            cmd.Parameters.AddWithValue("@PConfID", sPConf);
                            cmd.Parameters.AddWithValue("@BaseProductTypeID", sBPType);

                            // 0 is the agreed upon ID for "No Data/Unknown" in the DrawingOffsets and DrawingOffsetTypes tables. 
                            cmd.Parameters.AddWithValue("@NoSeriesID", sNoData);
                            cmd.Parameters.AddWithValue("@NoType", sNoData);
                            cmd.Parameters.AddWithValue("@NoShape", sNoData);
                            cmd.Parameters.AddWithValue("@NoPConfID", sNoData);
                            cmd.Parameters.AddWithValue("@NoPType", sNoData);
                        }
                        else
                        {
                            // The join to DrawingOffsetTypes supplies BackendName, which the
                            // reader loop needs for every DrawingOffset; either query shape must
                            // return it together with the ID and OffsetValue columns read below.
                            string strSQL = "SELECT dof.*, doft.BackendName FROM DrawingOffsets as dof with (NOLOCK) ";
                            strSQL += "INNER JOIN DrawingOffsetTypes as doft with (NOLOCK) on dof.OffsetTypeID = doft.ID ";
                            strSQL += "WHERE ";

                            // Filter criteria checking SeriesID, PType, Shape, PConf, and BasePType
                            strSQL += " (SeriesID = " + sSeriesID + " OR SeriesID = " + sNoData + ")";
                            strSQL += " AND (ProductTypeID = " + sPType + " OR ProductTypeID = " + sNoData + ")";
                            strSQL += " AND (ShapeID = " + sShape + " OR ShapeID = " + sNoData + ")";
                            strSQL += " AND (ProductConfigurationID = " + sPConf + " OR ProductConfigurationID = " + sNoData + ")";
                            strSQL += " AND (BaseProductTypeID = " + sBPType + " OR BaseProductTypeID = " + sNoData + ")";

                            cmd = new SqlCommand(strSQL, pplusConn);
                            cmd.CommandType = CommandType.Text;
                        }
					
                        // The reader is closed explicitly after the loop; the connection closes
                        // when the using block ends.
                        SqlDataReader dr = cmd.ExecuteReader();

					while (dr.Read()) // Now loop through the results
					{
							string backendName = Convert.ToString(dr["BackendName"]);

							// Row values are stored as read, so rows holding 0 keep 0 in their ID
							// fields and can be told apart from rows for the exact series, shape
							// or type; OffsetValue is converted to float.
							DrawingOffset drawingOffset = new DrawingOffset(Convert.ToInt32(dr["OffsetTypeID"]), backendName);
                            drawingOffset.SeriesID = Convert.ToInt32(dr["SeriesID"]);
                            drawingOffset.Shape = (WindowTypes)Convert.ToInt32(dr["ShapeID"]);
                            drawingOffset.ProductType = (ProductTypes)Convert.ToInt32(dr["ProductTypeID"]);
                            drawingOffset.BaseProductType = (ProductTypes)Convert.ToInt32(dr["BaseProductTypeID"]);
                            drawingOffset.ProductConfiguration = (ProductConfigurations)Convert.ToInt32(dr["ProductConfigurationID"]);
						drawingOffset.Value = Convert.ToSingle(dr["OffsetValue"]);
						
						oRet.Add(drawingOffset);
					}
					
					dr.Close(); // Now close the datareader we created
				}

					// The list is stored even when empty, so a key with no matching rows gets the
					// stored empty list back instead of running the query again.
					m_OffsetCache.AddData(oRet, sCacheKey);
				}

				return oRet;
			}
		}

        /// <summary>
        /// Loads the question groups assigned to a wrapping ID, each group with its questions and
        /// each question with its answers, then applies default answers across the finished list.
        /// Groups are formed from consecutive rows that share a GroupName, so the rows must arrive
        /// sorted by group; the inline SQL sorts by GroupOrder, GroupID and QuestionOrder.
        /// </summary>
        public QuestionGroupList GetWrappingQuestions(int WrapID, int WID)
        {
            //CONVERTED TO USE ADO.NET! September 2004
            //This is where the questions are loaded from the database on initial wrapping launch.

			SqlDataReader dr;
			String sCurGroup;
			SqlCommand cmd;
			string CommandText;
			QuestionGroup oQGroup = null;
			QuestionGroupList oQGroupList = null;
			Question oQ;

			oQGroupList = new QuestionGroupList();
            using (SqlConnection pplusConn = this.GetSQLConnection()) 
            {

                // From Series_Optimization on the GetWrappingQuestions stored procedure runs with
                // the same @WrapID parameter added below. Older schemas append an optional column
                // only at the schema level where the reader loop also asks for it; otherwise the
                // read would fail.
                if (m_eCurrentSchemaVersion >= DataAccessSchema.Series_Optimization)
                {
                    cmd = new SqlCommand("GetWrappingQuestions", pplusConn);
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                else
                {

                    CommandText = "SELECT WrappingQuestions.*,WrappingQuestionGroups.groupname, WrappingQuestionGroups.backendname as groupbackendname, DefaultAnswer, WrappingQuestionGroups.GroupOrder, WrappingQuestionGroups.GroupID ";

                    if (m_eCurrentSchemaVersion >= DataAccessSchema.WrappingQuestionAttributeDisplay)
                    {
                        CommandText += ", IncludeInAttributeDisplay ";
                    }

                    if (m_eCurrentSchemaVersion >= DataAccessSchema.WrappingQuestionDefaultExpandedState)
                    {
                        CommandText += ", WrappingQuestionGroups.DefaultExpandedState ";
					}

					CommandText += "FROM (WrappingQuestionGroups WITH (NOLOCK) INNER JOIN ";
					CommandText += "WrappingQuestions  with (NOLOCK) ON WrappingQuestionGroups.GroupID = WrappingQuestions.GroupID) INNER JOIN ";
					CommandText += "WrapToQuestions with (NOLOCK)  ON WrappingQuestions.QuestionID = WrapToQuestions.QuestionID ";
					CommandText += "where WrapToQuestions.WrapID = @WrapID";

					CommandText += " order by GroupOrder,  WrappingQuestions.GroupID, QuestionOrder";
					cmd = new SqlCommand(CommandText, pplusConn);
					cmd.CommandType = CommandType.Text;
				}

				// The parameter is added after both branches, so it serves the stored procedure
				// and the inline text alike.
				SqlParameter p1 = new SqlParameter("@WrapID", SqlDbType.Int);
				p1.Value = WrapID;
				cmd.Parameters.Add(p1);

				dr = cmd.ExecuteReader();
				// Starting from an empty name makes the first row open a new group. A group is
				// pushed into the list only when the next group's first row arrives, and the last
				// one is pushed after the loop. Two runs of the same GroupName separated by
				// another group become two groups.
				sCurGroup = "";
				while (dr.Read())
				{
					// Grouping compares the raw GroupName from the row, while the group's
					// displayed Name is translated, so translation never changes how rows are
					// grouped.
					if (sCurGroup != ((string)dr["GroupName"]))
					{
						if (oQGroup != null)
						{
							oQGroupList.Add(oQGroup);
						}
						oQGroup = new QuestionGroup();
						oQGroup.BackendName = Convert.ToString(dr["groupbackendname"]);
						oQGroup.ID = (Guid)dr["GroupID"];
						// Translate receives the translation table, the group ID as text and the
						// column name, which together select the translated entry when the
						// translator is enabled.
						oQGroup.Name = DataAccessStatic.Translate(Convert.ToString(dr["GroupName"]), TranslationTables.WrappingQuestionGroups, oQGroup.ID.ToString(), "GroupName", m_bEnableTranslator, m_oTranslator);
						
						if (m_eCurrentSchemaVersion >= DataAccessSchema.InfoLinks)
						{
							DataAccessStatic.AddInfoLinks("WrappingQuestionGroups", oQGroup, dr, TranslationTables.WrappingQuestionGroups, oQGroup.ID.ToString(), m_bEnableTranslator, m_oTranslator);
						}

						if (dr["GroupOrder"] != DBNull.Value)
						{
							oQGroup.GroupOrder = ((int)dr["GroupOrder"]);
						} // if group order is null, just leave it as 0
						sCurGroup = Convert.ToString(dr["GroupName"]);

						if (m_eCurrentSchemaVersion >= DataAccessSchema.WrappingQuestionDefaultExpandedState)
						{
							// DefaultExpandedState is unboxed as a byte, so the column must come
							// back as tinyint; Enum.ToObject then turns that byte into an
							// ExpandedState.
							oQGroup.CurrentState = (ExpandedState)Enum.ToObject(typeof(ExpandedState), (byte)dr["DefaultExpandedState"]);
						}
					}
					oQ = new Question();
					// CausesRedraw, uomConversion and Visible are unboxed as int and become true
					// for any nonzero value.
					oQ.CausesRedraw = Convert.ToBoolean(((int)(dr["CausesRedraw"])));
					oQ.QuestionID = (Guid)dr["QuestionID"];
					oQ.QuestionType = (ZALDETIA.ParadigmPlus.QuestionTypes)dr["QuestionType"];
					oQ.UOMConversion = Convert.ToBoolean(((int)(dr["uomConversion"])));
					oQ.DisplayName = DataAccessStatic.Translate(Convert.ToString(dr["DisplayName"]), TranslationTables.WrappingQuestions, oQ.QuestionID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);

					if (m_eCurrentSchemaVersion >= DataAccessSchema.InfoLinks)
					{
						DataAccessStatic.AddInfoLinks(oQ, dr, TranslationTables.WrappingQuestions, oQ.QuestionID.ToString(), m_bEnableTranslator, m_oTranslator);
					}

					// Visible is also copied into DefaultVisible, which keeps the loaded value
					// next to the current one.
					bool bVis = Convert.ToBoolean((int)dr["Visible"]);
					oQ.Visible = bVis;
					oQ.DefaultVisible = bVis;
					oQ.BackendName = Convert.ToString(dr["BackendName"]);

					if (dr["DefaultAnswer"] != System.DBNull.Value)
					{
						oQ.DefaultAnswer = ((string)dr["DefaultAnswer"]);
					}

					if (m_eCurrentSchemaVersion >= DataAccessSchema.WrappingQuestionAttributeDisplay)
					{
						if (dr["IncludeInAttributeDisplay"] != System.DBNull.Value)
						{
							oQ.IncludeInAttributeDisplay = Convert.ToBoolean(dr["IncludeInAttributeDisplay"]);
						}
					}

					//embedded brandlogic
					if (m_eCurrentSchemaVersion >= DataAccessSchema.EBL_ConsistencyCheckLockAbility_WrappingQuestion)
					{
						if (dr["ConsistencyCheck"] != DBNull.Value)
						{
							oQ.CheckConsistency = Convert.ToBoolean(dr["ConsistencyCheck"]);
						}

						if (dr["ConsistencyCheckLockedForExternal"] != DBNull.Value)
						{
							oQ.InconsistencyCheckLocked = Convert.ToBoolean(dr["ConsistencyCheckLockedForExternal"]);
						}
					}

					if (dr["QuestionOrder"] != System.DBNull.Value)
					{
						oQ.QuestionOrder = ((int)dr["QuestionOrder"]);
					}

					// Reading a column the reader does not return throws. The catch leaves
					// ExcludeFromHash at its default on such databases, and the same pattern
					// guards UnansweredStopType below.
					try
					{
						if (null != dr["ExcludeFromHash"] && DBNull.Value != dr["ExcludeFromHash"])
						{
							oQ.ExcludeFromHash = Convert.ToBoolean((int)dr["ExcludeFromHash"]);
						}
					}
					catch
					{
						// this is expected for installations that do not have the data_version GTE 49
					}

					try
					{
						if (null != dr["UnansweredStopType"] && DBNull.Value != dr["UnansweredStopType"])
						{
							oQ.UnansweredStopType = (CommonLibrary.StopTypeEnum)(int)dr["UnansweredStopType"];
						}
					}
					catch
					{
						// this is expected for installations that do not have the appropriate schema
					}

					//CIM GO LIVE - #169
					if (m_eCurrentSchemaVersion >= DataAccessSchema.InfoLinks)
					{
						if (dr["AllowDrawingPreview"] != System.DBNull.Value)
						{
							oQ.AllowDrawingPreview = Convert.ToBoolean(dr["AllowDrawingPreview"]);
						}
					}

					//load the pre-session info..but not here.  Await the pre-session
					oQ.CommonLogicValue = CommonLogicValues.None;

					// Each question opens its own connection and query for its answers while this
					// method's reader is still open on its own connection; a wrapping ID with 40
					// questions runs 41 queries in all.
					LoadWrapAnswers(oQ, WrapID);

					// DefaultAnswer is assigned again from the same row after the answers are
					// loaded, so the question ends with the row's value whenever that column is
					// not null.
					if (dr["DefaultAnswer"] != System.DBNull.Value)
					{
						oQ.DefaultAnswer = ((string)dr["DefaultAnswer"]);
					}

					oQGroup.Questions.Add(oQ);
				}
				dr.Close();
				// The last group is added only when it holds questions; when the query returns no
				// rows, oQGroup stays null and the list stays empty.
				if (oQGroup != null)
				{
					if (oQGroup.Questions.Count > 0)
					{
						oQGroupList.Add(oQGroup);
					}
				}
			}

			// SetDefaultAnswer runs once over the whole list with m_oAppConfig, after the
			// connection has been disposed.
			DataAccessStatic.SetDefaultAnswer(oQGroupList, m_oAppConfig);

			return oQGroupList;
		}
		
		/// <summary>
		/// Check the database to see whether the requested deferred conversion request is completed
		/// </summary>
		/// <param name="deferredConversion"></param>
		/// <returns></returns>
		public bool HasDeferredConversionCompleted(DeferredConversion deferredConversion)
		{
			// The enum value is compared as an int with each record ID from
			// GetDeferredConversionData; when no record matches, the result stays false, so a
			// conversion absent from the database counts as not completed.
			bool hasDeferredConversionCompleted = false;
				
			ZALDETIA.CommonLibrary.DeferredConversionData deferredConversionData = GetDeferredConversionData().FirstOrDefault(deferredConversionDatum => deferredConversionDatum.ID == (int)deferredConversion);

			if (deferredConversionData != null)
			{
				hasDeferredConversionCompleted = deferredConversionData.Completed;
			}

			return hasDeferredConversionCompleted;
		}

        /// <summary>
        /// Appends the answers for one question of one wrapping ID to question.Answers, in
        /// AnswerOrder for the inline query. The reader is opened with
        /// CommandBehavior.CloseConnection, and the connection's using block disposes the
        /// connection as well. Translated texts use the answer ID and the column name as their
        /// translation key.
        /// </summary>
        private void LoadWrapAnswers(ZALDETIA.CommonLibrary.Question question, int WrapID)
        {
            ZALDETIA.ParadigmPlus.Answer a;
            double tFloatVal;

            using(SqlConnection pplusConn = this.GetSQLConnection())
            {
                SqlCommand cmd;

                if (m_eCurrentSchemaVersion >= DataAccessSchema.Series_Optimization)
                {
                    cmd = new SqlCommand("LoadWrapAnswers", pplusConn);
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                else
                {
                    string CommandText = "SELECT WrappingAnswers.*, WrapQuestionsToAnswers.leadtime " +
                        "FROM (WrappingAnswers  with (NOLOCK) INNER JOIN WrapQuestionsToAnswers with (NOLOCK)  ON WrappingAnswers.AnswerID = WrapQuestionsToAnswers.AnswerID) " +
                        "INNER JOIN WrappingQuestions with (NOLOCK)  ON WrapQuestionsToAnswers.QuestionID = WrappingQuestions.QuestionID " +
                        "WHERE (((WrapQuestionsToAnswers.WrapID)=@WrapID) AND ((WrapQuestionsToAnswers.QuestionID) = @QuestionID)) " +
                        "order by WrappingAnswers.AnswerOrder ";

                    cmd = new SqlCommand(CommandText, pplusConn);
                    cmd.CommandType = CommandType.Text;
                }

                // Both parameters are added after either branch, so the stored procedure must
                // accept @WrapID and @QuestionID.
                SqlParameter p1 = new SqlParameter("@WrapID", SqlDbType.Int);
                p1.Value = WrapID;
                cmd.Parameters.Add(p1);

                SqlParameter p2 = new SqlParameter("@QuestionID", SqlDbType.UniqueIdentifier);
                p2.Value = question.QuestionID;
                cmd.Parameters.Add(p2);

                using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                while (dr.Read())
                {
                    a = new ZALDETIA.ParadigmPlus.Answer();
                    a.ID = (Guid)dr["AnswerID"];

                    // HasHelp is only ever set to true here. One answer with a help image is
                    // enough, and no later answer resets it.
                    if (dr["HelpImage"] != System.DBNull.Value)
                    {
                        a.HelpImage = ((string)dr["HelpImage"]);
                        question.HasHelp = true;
                    }
                    if (dr["HelpDescription"] != System.DBNull.Value)
                    {
                        a.HelpDescription = DataAccessStatic.Translate((dr["HelpDescription"]).ToString(), TranslationTables.WrappingAnswers, a.ID.ToString(), "HelpDescription", m_bEnableTranslator, m_oTranslator);
                    }

                    a.DisplayName = DataAccessStatic.Translate((dr["DisplayName"]).ToString(), TranslationTables.WrappingAnswers, a.ID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);

                    // Without a BackendName, the raw DisplayName from the row is used instead of
                    // the translated one, so the backend name does not vary with the current
                    // language.
                    if (dr["BackendName"] != System.DBNull.Value)
                    {
                        a.BackendName = ((string)dr["BackendName"]);
                    }
                    else
                    {
                        a.BackendName = ((string)dr["DisplayName"]);
                    }

                    // A missing CustomReportValue column throws on read, or a value of another
                    // type throws on the cast; either is swallowed and the property stays unset.
                    try
                    {
                        if (dr["CustomReportValue"] != System.DBNull.Value)
                        {
                            a.CustomReportValue = (string)dr["CustomReportValue"];
                        }
                    }
                    catch
                    {
                        //noop
                    }

                    // FloatValue is unboxed as double, matching a SQL float column, then narrowed
                    // to float, so digits beyond single precision are lost: 0.1234567891 becomes
                    // about 0.1234568.
                    if (dr["FloatValue"] != System.DBNull.Value)
                    {
                        tFloatVal = (double)dr["FloatValue"];
                        a.FloatValue = (float)tFloatVal;
                    }

                    // A null StringValue still goes through Translate. StringValue is assigned
                    // only when the result is not null, so the answer keeps its default when the
                    // column is null and no translation comes back.
                    string OurTranslatedString = dr["StringValue"] != System.DBNull.Value ? dr["StringValue"].ToString() : null;
                    OurTranslatedString = DataAccessStatic.Translate(OurTranslatedString, TranslationTables.WrappingAnswers, a.ID.ToString(), "StringValue", m_bEnableTranslator, m_oTranslator);

                    if (OurTranslatedString != null)
                    {
                        a.StringValue = OurTranslatedString;
                    }
                    // Visible also seeds DefaultVisible. LeadTime comes from
                    // WrapQuestionsToAnswers in the inline query, so the same answer can carry a
                    // different lead time under each wrapping ID.
                    bool bVis = Convert.ToBoolean((int)dr["Visible"]);
                    a.Visible = bVis;
                    a.DefaultVisible = bVis;
                    //move lead time here too
                    a.LeadTime = (int)dr["LeadTime"];

                    // Answer Hover Text
                    if (DataAccessStatic.HasAnswerHoverText(m_eCurrentSchemaVersion))
                    {
                        // The Text column is read only when HasAnswerHoverText returns true for
                        // the current schema version.
                        if (dr["Text"] != System.DBNull.Value)
                        {
                            a.HoverText = DataAccessStatic.Translate(Convert.ToString(dr["Text"]), TranslationTables.WrappingAnswerHoverText, a.ID.ToString(), "Text", this.m_bEnableTranslator, this.m_oTranslator);
                        }
                    }

                    //CIM GO LIVE - #169 - InfoLinks
                    if (m_eCurrentSchemaVersion >= DataAccessSchema.InfoLinks)
                    {
                        DataAccessStatic.AddInfoLinks(a, dr, TranslationTables.WrappingAnswers, a.ID.ToString(), m_bEnableTranslator, m_oTranslator);
                    }

                    question.Answers.Add(a);
                }
                }
            }
        }

        /// <summary>
        /// Returns a new MullWindowGroups on each call; GetMullWindowGroup casts the result to
        /// AMullWindowGroup.
        /// </summary>
        public object GetMullWindowGroupObject()
        {
            return new MullWindowGroups();
        }

        /// <summary>
        /// Builds a wired mull window group for one wrapping ID, with a new Guid on each call. The
        /// wrapping object is cloned from the PK data cache when possible; otherwise
        /// GetMullWindowGroupClass makes it. Its question groups then come from the clone or are
        /// loaded here. GetCommonObject takes m_sLocker again inside this lock, which works because
        /// C# locks are re-entrant on the same thread.
        /// </summary>
        public object GetMullWindowGroup(int WrapID, int WID, int WSID)
        {
			lock (m_sLocker)
			{
				bool pkCacheUsed = false;
				AMullWindowGroup oMWG = (AMullWindowGroup)GetMullWindowGroupObject();

				oMWG.DataAccess = this;
				oMWG.ID = System.Guid.NewGuid();

				oMWG.ConfigNameValues = cnvList;
				oMWG.UserObject = oUser;
				oMWG.paradigmPerformanceList = ppl;
				oMWG.WrapID = WrapID;

				oMWG.CommonDLL = (AVSACommon)GetCommonObject();
                ZALDETIA.ParadigmPlus.PKCachedData pkCache;
				pkCache = GetPKDataCache();
				// The cache is bypassed while CreatingPKCache is true, so objects built during
				// cache creation come from the factory. A hit clones the cached wrapping object
				// with this data access, and the assignments below then overwrite the clone's
				// session properties.
				if (!CreatingPKCache && pkCache != null)
				{
                    if (pkCache.WrappingCacheClass.ContainsKey(WrapID))
                    {
						// use cached version
						oMWG.WrappingDLL = pkCache.WrappingCacheClass[WrapID].Clone(this);
						pkCacheUsed = true;

						DataAccessStatic.LogPKCacheHitOrMiss(
									  PKDLLTypes.MullWindowGroup,
									  WrapID.ToString(),
									  true,
									  oMWG.WrappingDLL,
									  m_oAppConfig,
									  this.CreatingPKCache,
									  this.m_iCurrentBrandID,
									  m_oPKDataCache.PKCacheUsedExclusions);
					}
					else
					{
						// When a cache exists but lacks this WrapID, the factory builds the object
						// and the miss is logged; unlike GetPKLibrary, nothing is added to the
						// cache here.
						oMWG.WrappingDLL = (AVSAWrapping)GetMullWindowGroupClass(WrapID);
						DataAccessStatic.LogPKCacheHitOrMiss(
									  PKDLLTypes.MullWindowGroup,
									  WrapID.ToString(),
									  false,
									  oMWG.WrappingDLL,
									  m_oAppConfig,
									  this.CreatingPKCache,
									  this.m_iCurrentBrandID,
									  m_oPKDataCache.PKCacheUsedExclusions);
					}
                }
                else
                {
                // it was not found in the cache. load a new one

                    oMWG.WrappingDLL = (AVSAWrapping)GetMullWindowGroupClass(WrapID);
                    // This miss is logged only when a cache exists; the CreatingPKCache flag is
                    // passed along to the log call.
                    if (pkCache != null)
                    {
                        DataAccessStatic.LogPKCacheHitOrMiss(
                                      PKDLLTypes.MullWindowGroup,
                                      WrapID.ToString(),
                                      false,
                                      oMWG.WrappingDLL,
                                      m_oAppConfig,
                                      this.CreatingPKCache,
                                      this.m_iCurrentBrandID,
                                      m_oPKDataCache.PKCacheUsedExclusions);
                    }
                }
                // These assignments apply to cached clones and fresh objects alike, so user,
                // security XML, client info and property bag always come from this data access.
                oMWG.WrappingDLL.WrapID = WrapID;
                oMWG.WrappingDLL.ParadigmPlusAppConfig = m_oAppConfig;
                oMWG.WrappingDLL.RemoteMode = true;
                oMWG.WrappingDLL.DebugMode = debugmode;
                oMWG.WrappingDLL.DataAccess = oMWG.DataAccess;
                oMWG.WrappingDLL.ConfigNameValues = cnvList;
                oMWG.WrappingDLL.UserSecurityXML = sSecurityXML;
                oMWG.WrappingDLL.UserObject = oUser;
                oMWG.WrappingDLL.clientInfo = oClientInfo;
                oMWG.WrappingDLL.paradigmPerformanceList = ppl;
                oMWG.WrappingDLL.PropertyBag = m_ahPropertyBag;

                // One library object from GetLibraryClass is shared by the group, its common
                // object and its wrapping object.
                oMWG.LibraryObject = GetLibraryClass();
                oMWG.CommonDLL.LibraryObject = oMWG.LibraryObject;
                oMWG.WrappingDLL.LibraryObject = oMWG.LibraryObject;

                //preload the WrappingQuestions assigned to this Wrapping style (WrappingID).

                if (!pkCacheUsed)
                {
                    // Questions are loaded here only when the wrapping object did not come from
                    // the PK cache; a cached clone keeps the question groups it carries. With a
                    // local database the list is held per WrapID in m_WrapQACache, created on
                    // first use. Only a cache miss calls GetWrappingQuestions, and the wrapping
                    // object receives the result of Clone instead of the cached list reference.
                    if (this.ePKDataMethod == PKDataMethods.LocalDatabase)
                    {
                        if (this.m_WrapQACache == null)
                        {
                            this.m_WrapQACache = new ZALDETIACacheGeneric<int, QuestionGroupList>();
                        }

                        QuestionGroupList questionGroups = m_WrapQACache.GetData(WrapID);
                        if (questionGroups == null)
                        {
                            questionGroups = GetWrappingQuestions(WrapID, WID);
                            m_WrapQACache.AddData(questionGroups, WrapID);
                        }

                        oMWG.WrappingDLL.QuestionGroups = (QuestionGroupList)questionGroups.Clone();

					}
                    else if (this.ePKDataMethod == PKDataMethods.XML)
					{
						DataAccessStatic.LoadWrappingPKGeneratedQA(oMWG.WrappingDLL, m_oAppConfig);
					}								   
					else
					{

						// Any PKDataMethods value other than LocalDatabase and XML throws before
						// the group is returned.
						throw new Exception("ERROR - no DB method? " + this.ePKDataMethod.ToString());
					}
				}

				// The common object gets the same QuestionGroups reference as the wrapping object.
				oMWG.CommonDLL.WrappingQuestionGroups = oMWG.WrappingDLL.QuestionGroups;

				// Product groups are loaded into the wrapping object for WSID and WID.
				// Product-group dates are used only when an app config exists and its
				// UseProductGroupDates is set.
				DataAccessStatic.LoadWrappingProductGroups(WSID, WID, oMWG.WrappingDLL, m_oAppConfig != null && m_oAppConfig.UseProductGroupDates, this.UsedProductGroupObjectFilterTypes, this.m_oProductGroupHelper, this.ProductGroups, this.m_gClientID, this.m_sBizSegmentCode, this.CentralizedProductFilterRules);

				return oMWG;
			}
		}

        /// <summary>
        /// With m_NoPkDLLs a built-in VSAWrapping is returned and WrapID is not used. Otherwise the
        /// class factory is asked for a "mullwindowgroup" object keyed by WrapID as text and the
        /// current brand.
        /// </summary>
        public object GetMullWindowGroupClass(int WrapID)
        {
            if (m_NoPkDLLs)
            {
                return new VSAWrapping();
            }

            return this.moClassFactory.GetObject("mullwindowgroup", WrapID.ToString(), m_iCurrentBrandID);
        }
        public object GetLibrary()
        {
            return GetLibraryClass();
		}

		/// <summary>
		/// Returns a PK library object for an ID and class name, without taking m_sLocker. A cache
		/// hit returns the cached PKLibrary instance directly, with no Clone call. On a miss the
		/// object comes from GetPKLibraryClass. When a cache exists without that pair, the miss is
		/// logged and the object is added, creating the inner list for the ID first if needed. The
		/// next call with the same pair is then a hit; the log key for ID 7 and class "Frame" is
		/// "7/Frame".
		/// </summary>
		public object GetPKLibrary(int ID, string ClassName)
		{
            ZALDETIA.ParadigmPlus.AVSAPKLibrary pKLibraryObject = null;

			var pkCache = GetPKDataCache();

			if (!CreatingPKCache && pkCache != null && pkCache.PKLibraryCacheClass.ContainsKeyPair(ID, ClassName))
			{
				pKLibraryObject =  (AVSAPKLibrary)pkCache.PKLibraryCacheClass[ID][ClassName].PKLibrary;
				DataAccessStatic.LogPKCacheHitOrMiss(
							  PKDLLTypes.PKLibrary,
							  ID + @"/" + ClassName,
							  true,
							  pKLibraryObject,
							  m_oAppConfig,
							  this.CreatingPKCache,
							  this.m_iCurrentBrandID,
							  this.m_oPKDataCache.PKCacheUsedExclusions);
			}
			else
			{
				pKLibraryObject = GetPKLibraryClass(ID, ClassName);
                // While CreatingPKCache is true, a pair already in the cache skips this block, so
                // the new object is returned but is neither logged nor stored.
                if (pkCache != null && !pkCache.PKLibraryCacheClass.ContainsKeyPair(ID, ClassName))
                {
					DataAccessStatic.LogPKCacheHitOrMiss(
								  PKDLLTypes.PKLibrary,
								  ID + @"/" + ClassName,
								  false,
								  pKLibraryObject,
								  m_oAppConfig,
								  this.CreatingPKCache,
								  this.m_iCurrentBrandID,
								  this.m_oPKDataCache.PKCacheUsedExclusions);

                    if (!pkCache.PKLibraryCacheClass.ContainsKey(ID))
                    {
						pkCache.PKLibraryCacheClass.Add(ID, new PKLibraryCacheInfoList(null));
                    }

					pkCache.PKLibraryCacheClass[ID]
						.Add(ClassName, new PKLibraryCacheInfo(pKLibraryObject, null, -1, ID, ClassName, m_iCurrentBrandID));

					DataAccessStatic.LogPKCacheClassAdd(PKDLLTypes.PKLibrary, ID + @"/" + ClassName, pKLibraryObject, m_oAppConfig, m_iCurrentBrandID, -1);
				}
			}

            return pKLibraryObject;
        }

        /// <summary>
        /// With m_NoPkDLLs a built-in VSAPKLibrary is returned; otherwise the factory is asked for
        /// "pklibrary" with the ID as text, the class name and the brand.
        /// </summary>
        private AVSAPKLibrary GetPKLibraryClass(int ID, string ClassName)
        {
            if (m_NoPkDLLs)
			{
				return new VSAPKLibrary();
				}

            return (AVSAPKLibrary)this.moClassFactory.GetObject("pklibrary", ID.ToString(), ClassName, m_iCurrentBrandID);
		}

        /// <summary>
        /// Creates the library object once and keeps it in libraryobject. Its properties are set
        /// only at creation, so later calls return the same instance unchanged even after fields
        /// such as m_oQuote change. A null from the factory is returned as is, and because the
        /// field stays null, the next call tries the factory again.
        /// </summary>
        private AVSALibrary GetLibraryClass()
        {
            if (libraryobject == null)
            {
                if (m_NoPkDLLs)
                {
                    libraryobject = new VSALibrary();
                }
                else
                {
                    libraryobject = (AVSALibrary)this.moClassFactory.GetObject("library", m_iCurrentBrandID);
                }

                if (libraryobject != null)
                {
                    libraryobject.ParadigmPlusAppConfig = m_oAppConfig;
                    libraryobject.DebugMode = debugmode;
                    libraryobject.RemoteMode = true;
                    libraryobject.clientInfo = oClientInfo;
                    libraryobject.DataAccess = this;
                    libraryobject.UserObject = oUser;
                    libraryobject.paradigmPerformanceList = ppl;
                    libraryobject.PropertyBag = m_ahPropertyBag;
                    libraryobject.Quote = m_oQuote;
                    libraryobject.InSunRoomConfigurator = InSunRoomConfigurator;
                }
            }
            return libraryobject;
        }

        /// <summary>
        /// Takes the object from GetCommonClass and assigns the session values to it. The comment
        /// field defaults are set only when m_oAppConfig exists; otherwise those fields keep what
        /// GetCommonClass produced.
        /// </summary>
        public object GetCommonObject()
        {
            AVSACommon common = (AVSACommon)GetCommonClass();

            common.ParadigmPlusAppConfig = m_oAppConfig;
            common.RemoteMode = true;
            common.DebugMode = debugmode;
            common.DataAccess = this; //is DBObject for the Common not Common DLL
            common.ConfigNameValues = cnvList;

            common.UserSecurityXML = sSecurityXML;
            common.UserObject = oUser;
            common.clientInfo = oClientInfo;
            common.paradigmPerformanceList = ppl;
            common.PropertyBag = m_ahPropertyBag;
            common.LibraryObject = GetLibraryClass();
            common.MarkupDate = m_dtMarkupDate;

            if (m_oAppConfig != null)
            {
                common.CommentRoomField = m_oAppConfig.CommentDefaultValue;
                common.CommentRoomFieldEdited = false;
            }

            return common;
        }

        /// <summary>
        /// The factory call runs under m_sLocker; with m_NoPkDLLs a built-in VSACommon is returned
        /// instead.
        /// </summary>
        public object GetCommonClass()
        {
            lock (m_sLocker)
            {
                if (m_NoPkDLLs)
                {
                    return new VSACommon();
                }

                return this.moClassFactory.GetObject("common", m_iCurrentBrandID);
            }
        }

        /// <summary>
        /// Returns the window group object, which the factory makes unless m_NoPkDLLs is set; a
        /// factory failure comes back through thrownException. Only from WindowGroupMetrics on does
        /// a null object with an exception become a thrown exception, and only then are dimensions
        /// or PK-generated data loaded. On older schemas the object is returned exactly as built.
        /// </summary>
        public object GetWindowGroup()
        {
            lock (m_sLocker)
            {
				AWindowGroup oWG;
				Exception thrownException = null;

				if (m_NoPkDLLs == true)
				{
					oWG = new WindowGroup();
				}
				else
				{
					oWG = (AWindowGroup)moClassFactory.GetObject("windowgroup", m_iCurrentBrandID, out thrownException);
				}

				if (m_eCurrentSchemaVersion >= DataAccessSchema.WindowGroupMetrics)
				{
					if (oWG == null && thrownException != null)
					{
						throw new Exception("Window group object could not be loaded.", thrownException);
					}
				
                    if (this.ePKDataMethod == PKDataMethods.LocalDatabase)
					{
						oWG.Dimensions = this.GetWindowGroupDimensions(1);
                    }
                    else if (this.ePKDataMethod == PKDataMethods.XML)
					{

						DataAccessStatic.LoadWindowGroupPKGeneratedQA(oWG);
					}								   
					else
					{
						throw new Exception("ERROR - no DB method? " + this.ePKDataMethod.ToString());

					}
				}
                return oWG;
            }
        }

        /// <summary>
        /// Returns a business segment's code, or an empty string when the schema predates
        /// BusinessSegment or no value is found. It runs on the caller's connection, which
        /// ExecuteScalar needs open, and leaves that connection open. From Series_Optimization on
        /// it calls the GetBusinessSegmentCode stored procedure; before that, the integer ID is
        /// formatted into inline SQL.
        /// </summary>
        private string GetBusinessSegmentCode(int bizSegmentID, SqlConnection pplusConn)
        {
            string returnValue = "";
            SqlCommand cmd = null;

            if (this.m_eCurrentSchemaVersion >= DataAccessSchema.Series_Optimization)
            {
                cmd = new SqlCommand("GetBusinessSegmentCode", pplusConn);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter p1 = new SqlParameter("@BizID", SqlDbType.Int);
                p1.Value = bizSegmentID;
                cmd.Parameters.Add(p1);
            }
            else if (m_eCurrentSchemaVersion >= DataAccessSchema.BusinessSegment)
            {
                cmd = new SqlCommand("select Code from businesssegments with (NOLOCK) where id = " + bizSegmentID, pplusConn);
                cmd.CommandType = CommandType.Text;
            }

            if (cmd != null)
            {
                object obj = cmd.ExecuteScalar();

                // ExecuteScalar returns null when no row comes back and DBNull when the value is
                // NULL; both cases keep the empty string.
                if (obj != null && obj != DBNull.Value)
                {
                    returnValue = Convert.ToString(obj);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Wraps GetWindowGroup and applies this session's settings. The discount, promotion and
        /// warranty lists are assigned only when they are not null, so otherwise the object keeps
        /// what it had from construction. The comment default and CalculateStartYsVersion are
        /// likewise set only when m_oAppConfig exists.
        /// </summary>
        public object GetWindowGroupStandardObject()
        {
            AWindowGroup oWG = (AWindowGroup)GetWindowGroup();
            oWG.DataAccess = this;
            oWG.ParadigmPlusAppConfig = m_oAppConfig;
            oWG.DebugMode = debugmode;
            oWG.paradigmPerformanceList = ppl;
            oWG.PropertyBag = m_ahPropertyBag;
            oWG.MarkupDate = MarkupDate;
            oWG.LibraryObject = GetLibraryClass();
            oWG.PricingVersion = m_ePricingVersion;
            oWG.Quote = m_oQuote;
            oWG.WebContext = m_eWebContext;

            if (m_oAppConfig != null)
            {
                oWG.CommentRoomField = m_oAppConfig.CommentDefaultValue;
                oWG.CalculateStartYsVersion = m_oAppConfig.CalculateStartYsVersion;
            }

            if (m_oAvailableDiscounts != null)
            {
                oWG.AvailableDiscountInfos = this.m_oAvailableDiscounts;
            }

            if (this.m_oAvailablePromotions != null)
            {
                oWG.AvailablePromotions = this.m_oAvailablePromotions;
            }

			if (null != this.m_oWarrantiesAvailable)
			{
				oWG.WarrantiesAvailable = this.m_oWarrantiesAvailable;
			}

            return oWG;
        }
    }
}
