/*
 * Reads stored design results and room setup data from the database and turns them into the
 * application's Result, Room, question, dimension, answer and Backer objects. GetResultIDs finds
 * results whose report size range fits a given width and height, and GetResult then builds one
 * full result from its ID. GetResult loads the result row and then its window and windowset
 * questions and dimensions on one shared connection, and each of those loaders fills in the
 * answers per item on a connection of its own. GetRoom builds a Room from the instance's current
 * settings and, on newer schemas, fills in its room questions and their answers through the shared
 * pplusConn connection. GetRoom and GetSGBackerList both lock m_oLocker, so the two never run at
 * the same time on one instance.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess: IAppDataAccess
    {
        #region Helper Methods

        /// <summary>
        /// Builds one Result from its ID on a connection it opens itself, and leaves the connection
        /// open until all four collections are loaded. The first query joins Results to reports, so
        /// a result whose report row is missing is not found. If no row matches, r keeps the values
        /// the Result constructor gave it, and the four loaders still run with that r.ID. With
        /// SelectedQuestionsOnly set, every loader keeps only rows marked selected = 1, and the
        /// flag is passed on unchanged to the answer loaders.
        /// </summary>
        private Result GetResult(Guid ID, bool SelectedQuestionsOnly)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetResult");
            IDbConnection odbconn = new OleDbConnection();

            odbconn.ConnectionString = sDesignPointConnectionString;
            odbconn.Open();

            Result r = new Result();
            // The GUID literal is written by DBFactory in the syntax the OleDb provider expects,
            // because the ID is placed in the SQL text rather than passed as a parameter.
            String sSQL = "select ID, DPPositive, DPNegative, results.reportid from Results inner join reports on reports.reportid = results.reportid where id = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, ID);
            using (DbCommand odbcmd = DBFactory.GetCommand(DataProviderType.OleDb, sSQL, odbconn))
            {
                using (DbDataReader datareader = odbcmd.ExecuteReader())
                {
                    if (datareader.Read() == true)
                    {
                        // Columns are read by position here, so the order must match the select
                        // list: 0 ID, 1 DPPositive, 2 DPNegative, 3 reportid.
                        r.ID = datareader.GetGuid(0);
                        r.DPNegative = Convert.ToSingle(datareader[2]);
                        r.DPPositive = Convert.ToSingle(datareader[1]);
                        r.ReportID = Convert.ToInt32(datareader[3]);
                    }
                }
            }

            // Load the Window Questions
            r.WindowQuestions = LoadResultWindowQuestions(r.ID, odbconn, SelectedQuestionsOnly);

            // Load the Windowset Questions
            r.WindowsetQuestions = LoadResultWindowsetQuestions(r.ID, odbconn, SelectedQuestionsOnly);

            // Load the Window Dimensions
            r.WindowDimensions = LoadResultWindowDimensions(r.ID, odbconn, SelectedQuestionsOnly);

            // Load the Windowset Dimensions
            r.WindowsetDimensions = LoadResultWindowsetDimensions(r.ID, odbconn, SelectedQuestionsOnly);

            // The connection is closed only after all four loaders have run, because they all
            // query through it.
            odbconn.Close();
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return r;
        }

        // Load all window dimensions for a result
        private DimensionList LoadResultWindowDimensions(Guid ID, IDbConnection conn, bool SelectedQuestionsOnly)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadResultWindowDimensions");
            DimensionList DimList = new DimensionList();
            // Select * is used, so the row is read by column name below rather than by position.
            string sSQL = "select * from ResultWindowDimensions where resultid = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, ID);
            if (SelectedQuestionsOnly) sSQL = sSQL + " and selected = 1";
            // Because selected is sorted descending, a row with selected = 1 comes before one with
            // 0, and rows with the same flag are sorted by DisplayName.
            sSQL = sSQL + " order by selected desc, displayname";
            using (DbCommand cmd = DBFactory.GetCommand(DataProviderType.OleDb, sSQL, conn))
            {
                using (DbDataReader opdrQ = cmd.ExecuteReader())
                {
                    while (opdrQ.Read() == true)
                    {
                        Dimension oDimension = new Dimension();

                        // The value and its source are set in one call and marked as coming from a
                        // prior report, which sets these apart from values the user enters.
                        oDimension.SetValueAndAnsweredBy(Convert.ToSingle(opdrQ["CurrentFloatValue"]), AnsweredBy.ResultFromPriorReport);

                        oDimension.DisplayName = (string)opdrQ["DisplayName"];

                        // The ID is parsed from the column's string form, so the column must hold
                        // text that Guid can parse.
                        oDimension.DimensionID = new Guid(opdrQ["DimensionID"].ToString());
                        // The stored integer is cast directly to MeasurementTypes, so a stored
                        // number with no matching member still becomes an enum value without an
                        // error.
                        oDimension.MeasurementKind = (MeasurementTypes)Convert.ToInt32(opdrQ["MeasurementTypes"]);
                        // The answers are keyed by the result ID and this dimension's ID.
                        oDimension.Answers = LoadResultWindowDimensionAnswers(ID, oDimension.DimensionID, SelectedQuestionsOnly);
                        DimList.Add(oDimension);
                    }
                }
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return DimList;
        }

        // Loads answers for a particular result dimension
        private AnswerList LoadResultWindowDimensionAnswers(Guid ID, Guid DimensionID, bool SelectedAnswersOnly)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadResultWindowDimensionAnswers");
            AnswerList aAns = new AnswerList();

            OleDbConnection odbconn = new OleDbConnection();
            odbconn.ConnectionString = sDesignPointConnectionString;
            odbconn.Open();

            string sSQL = "select * from ResultWindowDimensionAnswers where resultid = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, ID) + " and DimensionID = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, DimensionID);
            if (SelectedAnswersOnly) sSQL = sSQL + " and selected = 1";
            sSQL = sSQL + " order by selected desc, displayname";
            using (DbCommand cmd = DBFactory.GetCommand(DataProviderType.OleDb, sSQL, odbconn))
            {
                using (DbDataReader opdrQ = cmd.ExecuteReader())
                {
                    while (opdrQ.Read() == true)
                    {
                        Answer ans = new Answer();
                        ans.ID = new Guid(opdrQ["AnswerID"].ToString());
                        // Dimension answer rows carry their number in FloatValue and have no
                        // string column, so StringValue is set to null explicitly.
                        ans.FloatValue = Convert.ToSingle(opdrQ["FloatValue"]);
                        ans.StringValue = null;
                        ans.DisplayName = (string)opdrQ["DisplayName"];
                        // DisplayName and BackendName are cast straight to string, so a NULL in
                        // either column throws and stops the whole load.
                        ans.BackendName = (string)opdrQ["BackendName"];
                        aAns.Add(ans);
                    }
                }
            }

            odbconn.Close();
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return aAns;
        }

        // Load all window questions for a result
        private QuestionList LoadResultWindowQuestions(Guid ID, IDbConnection conn, bool SelectedQuestionsOnly)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadResultWindowQuestions");
            QuestionList QL = new QuestionList();
            string sSQL = "select * from ResultWindowQuestions where resultid = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, ID);
            if (SelectedQuestionsOnly) sSQL = sSQL + " and selected = 1";
            sSQL = sSQL + " order by selected desc, displayname";
            using (DbCommand cmd = DBFactory.GetCommand(DataProviderType.OleDb, sSQL, conn))
            {
                using (DbDataReader opdrQ = cmd.ExecuteReader())
                {
                    while (opdrQ.Read() == true)
                    {
                        Question oQuestion = new Question();

                        oQuestion.CurrentFloatValue = Convert.ToSingle(opdrQ["CurrentFloatValue"]);
                        // CurrentStringValue may be NULL; in that case the property keeps its
                        // default from the Question constructor.
                        if (opdrQ["CurrentStringValue"] != DBNull.Value)
                        {
                            oQuestion.CurrentStringValue = (string)opdrQ["CurrentStringValue"];
                        }

                        oQuestion.DisplayName = (string)opdrQ["DisplayName"];

                        oQuestion.QuestionID = new Guid(opdrQ["QuestionID"].ToString());
                        // The answers use the same selected-only flag as the questions, so a
                        // selected-only load returns selected questions with only their selected
                        // answers.
                        oQuestion.Answers = LoadResultWindowQuestionAnswers(ID, oQuestion.QuestionID, SelectedQuestionsOnly);
                        // The source is set after the answers are loaded.
                        oQuestion.AnsweredBy = AnsweredBy.ResultFromPriorReport;

                        QL.Add(oQuestion);
                    }
                }
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return QL;
        }

        // Loads answers for a particular result question
        private AnswerList LoadResultWindowsetQuestionAnswers(Guid ID, Guid QuestionID, bool SelectedAnswersOnly)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadResultWindowsetQuestionAnswers");
            AnswerList aAns = new AnswerList();

            OleDbConnection odbconn = new OleDbConnection();
            odbconn.ConnectionString = sDesignPointConnectionString;
            odbconn.Open();

            string sSQL = "select * from ResultWindowsetQuestionAnswers where resultid = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, ID) + " and QuestionID = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, QuestionID);
            if (SelectedAnswersOnly) sSQL = sSQL + " and selected = 1";
            sSQL = sSQL + " order by selected desc, displayname";
            using (DbCommand cmd = DBFactory.GetCommand(DataProviderType.OleDb, sSQL, odbconn))
            {
                using (DbDataReader opdrQ = cmd.ExecuteReader())
                {
                    while (opdrQ.Read() == true)
                    {
                        Answer ans = new Answer();
                        ans.ID = new Guid(opdrQ["AnswerID"].ToString());
                        // A NULL string column leaves StringValue at the Answer default instead of
                        // setting it.
                        if (opdrQ["CurrentStringValue"] != DBNull.Value)
                        {
                            ans.StringValue = (string)opdrQ["CurrentStringValue"];
                        }
                        ans.FloatValue = Convert.ToSingle(opdrQ["CurrentFloatValue"]);
                        ans.DisplayName = (string)opdrQ["DisplayName"];
                        ans.BackendName = (string)opdrQ["BackendName"];
                        aAns.Add(ans);
                    }
                }
            }

            odbconn.Close();
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return aAns;
        }

        // Loads answers for a particular result question
        private AnswerList LoadResultWindowQuestionAnswers(Guid ID, Guid QuestionID, bool SelectedAnswersOnly)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadResultWindowQuestionAnswers");
            AnswerList aAns = new AnswerList();

            OleDbConnection odbconn = new OleDbConnection();
            odbconn.ConnectionString = sDesignPointConnectionString;
            odbconn.Open();

            string sSQL = "select * from ResultWindowQuestionAnswers where resultid = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, ID) + " and QuestionID = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, QuestionID);
            if (SelectedAnswersOnly) sSQL = sSQL + " and selected = 1";
            sSQL = sSQL + " order by selected desc, displayname";
            using (DbCommand cmd = DBFactory.GetCommand(DataProviderType.OleDb, sSQL, odbconn))
            {
                using (DbDataReader opdrQ = cmd.ExecuteReader())
                {
                    while (opdrQ.Read() == true)
                    {
                        Answer ans = new Answer();
                        ans.ID = new Guid(opdrQ["AnswerID"].ToString());
                        if (opdrQ["CurrentStringValue"] != DBNull.Value)
                        {
                            ans.StringValue = (string)opdrQ["CurrentStringValue"];
                        }
                        ans.FloatValue = Convert.ToSingle(opdrQ["CurrentFloatValue"]);
                        ans.DisplayName = (string)opdrQ["DisplayName"];
                        ans.BackendName = (string)opdrQ["BackendName"];
                        aAns.Add(ans);
                    }
                }
            }
            odbconn.Close();
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return aAns;
        }

        // Load all windowset questions for a result
        private QuestionList LoadResultWindowsetQuestions(Guid ID, IDbConnection conn, bool SelectedQuestionsOnly)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadResultWindowsetQuestions");
            QuestionList QL = new QuestionList();
            string sSQL = "select * from ResultWindowSetQuestions where resultid = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, ID);
            if (SelectedQuestionsOnly) sSQL = sSQL + " and selected = 1";
            sSQL = sSQL + " order by selected desc, displayname";
            using (DbCommand cmd = DBFactory.GetCommand(DataProviderType.OleDb, sSQL, conn))
            {
                using (DbDataReader opdrQ = cmd.ExecuteReader())
                {
                    while (opdrQ.Read() == true)
                    {
                        Question oQuestion = new Question();

                        oQuestion.CurrentFloatValue = Convert.ToSingle(opdrQ["CurrentFloatValue"]);
                        if (opdrQ["CurrentStringValue"] != DBNull.Value)
                        {
                            oQuestion.CurrentStringValue = (string)opdrQ["CurrentStringValue"];
                        }

                        oQuestion.DisplayName = (string)opdrQ["DisplayName"];

                        oQuestion.QuestionID = new Guid(opdrQ["QuestionID"].ToString());
                        oQuestion.Answers = LoadResultWindowsetQuestionAnswers(ID, oQuestion.QuestionID, SelectedQuestionsOnly);
                        oQuestion.AnsweredBy = AnsweredBy.ResultFromPriorReport;

                        QL.Add(oQuestion);
                    }
                }
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return QL;
        }

        // Find all reports that match the given parameters
        private ArrayList GetResultIDs(int WSID, float Width, float Height)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetResultIDs");
            ArrayList sIDs = new ArrayList();

            string sSQL;

            // With no connection string the query is skipped and an empty list is returned,
            // without raising an error.
            if (sDesignPointConnectionString != null)
            {
                OleDbConnection odbconn = new OleDbConnection();
                odbconn.ConnectionString = sDesignPointConnectionString;
                odbconn.Open();

                // WSID is an int, so ToString gives plain digits without culture-specific
                // formatting.
                sSQL = "select ID from results inner join reports on reports.reportid = results.reportid where WSID = " + WSID.ToString();
                // InvariantCulture keeps a '.' as the decimal separator, so 36.5 is written as
                // 36.5 and not as 36,5 under a culture that uses a comma, which would break the
                // SQL.
                sSQL = sSQL + " and Height >= " + Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
                sSQL = sSQL + " and MinHeight <= " + Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
                sSQL = sSQL + " and Width >= " + Width.ToString(System.Globalization.CultureInfo.InvariantCulture);
                sSQL = sSQL + " and MinWidth <= " + Width.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // The sort is ascending on both columns, so the caller receives the lowest
                // DPNegative first and DPPositive breaks ties.
                sSQL += " order by reports.DPNegative, reports.DPPositive";
                using (DbCommand odbcmd = DBFactory.GetCommand(DataProviderType.OleDb, sSQL, odbconn))
                {
                    using (DbDataReader datareader = odbcmd.ExecuteReader())
                    {
                        while (datareader.Read() == true)
                        {
                            sIDs.Add(datareader.GetGuid(0));
                        }
                    }
                }

                odbconn.Close();
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return sIDs;
        }

        // Load all windowset dimensions for a result
        private DimensionList LoadResultWindowsetDimensions(Guid ID, IDbConnection conn, bool SelectedQuestionsOnly)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadResultWindowsetDimensions");
            DimensionList DimList = new DimensionList();
            string sSQL = "select * from ResultWindowsetDimensions where resultid = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, ID);
            if (SelectedQuestionsOnly) sSQL = sSQL + " and selected = 1";
            sSQL = sSQL + " order by selected desc, displayname";
            using (DbCommand cmd = DBFactory.GetCommand(DataProviderType.OleDb, sSQL, conn))
            {
                using (DbDataReader opdrQ = cmd.ExecuteReader())
                {
                    while (opdrQ.Read() == true)
                    {
                        Dimension oDimension = new Dimension();

                        oDimension.SetValueAndAnsweredBy(Convert.ToSingle(opdrQ["CurrentFloatValue"]), AnsweredBy.ResultFromPriorReport);

                        oDimension.DisplayName = (string)opdrQ["DisplayName"];

                        oDimension.DimensionID = new Guid(opdrQ["DimensionID"].ToString());
                        oDimension.MeasurementKind = (MeasurementTypes)Convert.ToInt32(opdrQ["MeasurementTypes"]);
                        oDimension.Answers = LoadResultWindowsetDimensionAnswers(ID, oDimension.DimensionID, SelectedQuestionsOnly);
                        DimList.Add(oDimension);
                    }
                }
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return DimList;
        }

        // Loads answers for a particular result dimension
        private AnswerList LoadResultWindowsetDimensionAnswers(Guid ID, Guid DimensionID, bool SelectedAnswersOnly)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadResultWindowsetDimensionAnswers");
            AnswerList aAns = new AnswerList();

            OleDbConnection odbconn = new OleDbConnection();
            odbconn.ConnectionString = sDesignPointConnectionString;
            odbconn.Open();

            string sSQL = "select * from ResultWindowsetDimensionAnswers where resultid = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, ID) + " and DimensionID = " + DBFactory.GetGuidSyntax(DataProviderType.OleDb, DimensionID);
            if (SelectedAnswersOnly)
                sSQL = sSQL + " and selected = 1";
            sSQL = sSQL + " order by selected desc, displayname";

            using (DbCommand cmd = DBFactory.GetCommand(DataProviderType.OleDb, sSQL, odbconn))
            {
                using (DbDataReader opdrQ = cmd.ExecuteReader())
                {
                    while (opdrQ.Read() == true)
                    {
                        Answer ans = new Answer();
                        ans.ID = new Guid(opdrQ["AnswerID"].ToString());
                        ans.FloatValue = Convert.ToSingle(opdrQ["FloatValue"]);
                        ans.StringValue = null;
                        ans.DisplayName = (string)opdrQ["DisplayName"];
                        ans.BackendName = (string)opdrQ["BackendName"];
                        aAns.Add(ans);
                    }
                }
            }

            odbconn.Close();
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return aAns;
        }

        /// <summary>
        /// Creates a Room wired to this data access object, copying in the app config, debug flag,
        /// performance list, property bag, markup date, library object, pricing version and quote.
        /// No questions are loaded here; GetRoom does that afterwards.
        /// </summary>
        private Room GetRoomStandardObject()
        {
            Room oRoom = new Room();
            oRoom.DataAccess = this;
            oRoom.ParadigmPlusAppConfig = this.m_oAppConfig;
            oRoom.DebugMode = debugmode;
            oRoom.paradigmPerformanceList = ppl;
            oRoom.PropertyBag = m_ahPropertyBag;

            // Set the markup date
            oRoom.MarkupDate = MarkupDate;
            oRoom.LibraryObject = GetLibraryClass();
            oRoom.PricingVersion = this.m_ePricingVersion;
            oRoom.Quote = this.m_oQuote;

            // Set the active comment for the room...
            if (this.m_oAppConfig != null)
            {
                oRoom.CommentRoomField = this.m_oAppConfig.CommentDefaultValue;
            }

            // If any configured discounts are available, provided them to the room
            if (m_oAvailableDiscounts != null)
                oRoom.AvailableDiscountInfos = m_oAvailableDiscounts;

            // If any configured promotions are available, provided them to the room
            if (m_oAvailablePromotions != null)
                oRoom.AvailablePromotions = m_oAvailablePromotions;

            // If any configured warranties are available, provided them to the room
            if (m_oWarrantiesAvailable != null)
                oRoom.WarrantiesAvailable = m_oWarrantiesAvailable;

            return oRoom;
        }

        #endregion Helper Methods

        /// <summary>
        /// Returns a new Room as an object, holding m_oLocker for the whole build so it cannot
        /// overlap with other locked calls on this instance. Room questions exist only from schema
        /// Version18 on, so an older database gets a room with none loaded here.
        /// </summary>
        public object GetRoom()
        {
            lock (this.m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetRoom");

                ARoom oRoom = GetRoomStandardObject();

                if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version18)
                {
                    LoadRoomQuestions(oRoom);
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return oRoom;
            }
        }

        // Loads the available room questions and their answers.
        // Note: the room questions are returned in the ascending order of their question order.
        private void LoadRoomQuestions(ARoom oRoom)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadRoomQuestions");

            string sSQL = "SELECT Q.QuestionID, Q.Visible, Q.DisplayName, Q.QuestionType, Q.ConvertUOM, Q.QuestionOrder, Q.BackendName, Q.IncludeInAttributeDisplay, Q.DefaultAnswer ";

            // The two consistency-check columns are selected only from Version33 on, and are read
            // further down under the same check, so a query against an older schema never names
            // them.
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version33)
            {
                //20210121 - add the ConsistencyCheck and ConsistencyCheckLockedForExternal fields to the database schema
                sSQL += ", Q.ConsistencyCheck, Q.ConsistencyCheckLockedForExternal ";
            }
            sSQL += "FROM RoomQuestions Q " +
                                      "ORDER BY Q.QuestionOrder";
            using (DbCommand cmd = DBFactory.GetCommand(this.m_ProviderType, sSQL, pplusConn))
            {
                cmd.CommandType = System.Data.CommandType.Text;
                using (DbDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read() == true)
                    {
                        ZALDETIA.ParadigmPlus.QuestionInt q = new ZALDETIA.ParadigmPlus.QuestionInt();
                        // Room question IDs are integers, unlike the GUID IDs of the result
                        // tables.
                        q.QuestionID = System.Convert.ToInt32(rdr["QuestionID"]);
                        Boolean bVisible = System.Convert.ToBoolean(rdr["Visible"]);
                        q.Visible = bVisible;
                        // Visible and DefaultVisible start from the same stored value.
                        q.DefaultVisible = bVisible;

                        // The display name goes through the translator under the RoomQuestions
                        // table, keyed by question ID and field name.
                        q.DisplayName = DataAccessStatic.Translate((String)rdr["DisplayName"], TranslationTables.RoomQuestions, q.QuestionID.ToString(), "DisplayName", this.m_bEnableTranslator, this.m_oTranslator);
                        q.QuestionType = (QuestionTypes)System.Convert.ToInt32(rdr["QuestionType"]);
                        q.UOMConversion = System.Convert.ToBoolean(rdr["ConvertUOM"]);
                        q.QuestionOrder = System.Convert.ToInt32(rdr["QuestionOrder"]);
                        object objBackendName = rdr["BackendName"];

                        // A NULL BackendName falls back to the stored DisplayName as read from the
                        // row, before translation.
                        if (objBackendName == System.DBNull.Value)
                            q.BackendName = (String)rdr["DisplayName"];
                        else
                            q.BackendName = (String)objBackendName;

                        // It's possible older DBs won't have the IncludeInAttributeDisplay field specified,
                        // so account for this.
                        objBackendName = rdr["IncludeInAttributeDisplay"];

                        if (objBackendName != System.DBNull.Value)
                            q.IncludeInAttributeDisplay = Convert.ToBoolean(objBackendName);

                        // DefaultAnswer may be empty
                        objBackendName = rdr["DefaultAnswer"];

                        if (objBackendName != System.DBNull.Value)
                            q.DefaultAnswer = (String)objBackendName;

                        // It's possible older DBs won't have the Check Consistency fields specified, so account for this.
                        if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version33)
                        {
                            objBackendName = rdr["ConsistencyCheck"];  //20210121 - add the ConsistencyCheck and ConsistencyCheckLockedForExternal fields to the database schema
                            if (objBackendName != System.DBNull.Value)
                            {
                                q.CheckConsistency = Convert.ToBoolean(objBackendName);
                            }

                            objBackendName = rdr["ConsistencyCheckLockedForExternal"];
                            if (objBackendName != System.DBNull.Value)
                            {
                                q.InconsistencyCheckLocked = Convert.ToBoolean(objBackendName);
                            }
                        }

                        oRoom.RoomQuestions.Add(q);
                    }
                }
            }

            // Load the answers
            foreach (ZALDETIA.ParadigmPlus.QuestionInt oQuestion in (ZALDETIAArrayList3)oRoom.RoomQuestions)
            {
                LoadRoomQuestionAnswers(oQuestion);
            }

            // Apply any user default preferences for the room questions
            DataAccessStatic.SetDefaultAnswer(oRoom.RoomQuestions, oRoom.ParadigmPlusAppConfig);

            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
        }

        // Loads the available answers for the room question.
        // Note: the room answers are returned in the ascending order of their answer order.
        private void LoadRoomQuestionAnswers(ZALDETIA.ParadigmPlus.QuestionInt oQuestion)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadRoomQuestionAnswers");
            String sSQL;
            sSQL = "SELECT A.* " +
"FROM (RoomQuestions Q INNER JOIN RoomQuestionsToRoomAnswers QTA ON Q.QuestionID = QTA.QuestionID) INNER JOIN RoomAnswers A ON QTA.AnswerID = A.AnswerID " +
"WHERE QTA.QuestionID=" + oQuestion.QuestionID.ToString() + " " +
"ORDER BY AnswerOrder";

            using (DbCommand cmd = DBFactory.GetCommand(this.m_ProviderType, sSQL, pplusConn))
            {
              cmd.CommandType = System.Data.CommandType.Text;
              using (DbDataReader rdr = cmd.ExecuteReader())
              {
                while (rdr.Read() == true)
                {
                    ZALDETIA.ParadigmPlus.AnswerInt a = new ZALDETIA.ParadigmPlus.AnswerInt();
                    a.AnswerID = System.Convert.ToInt32(rdr["AnswerID"]);
                    // Visible and DefaultVisible start from the same stored value, as for the
                    // questions.
                    Boolean bVisible = System.Convert.ToBoolean(rdr["Visible"]);
                    a.Visible = bVisible;
                    a.DefaultVisible = bVisible;

                    a.DisplayName = DataAccessStatic.Translate((String)rdr["DisplayName"], TranslationTables.RoomAnswers, a.ID.ToString(), "DisplayName", this.m_bEnableTranslator, this.m_oTranslator);
                    // A NULL AnswerOrder leaves Order at its default, while the SQL sort has
                    // already placed the row.
                    if (rdr["AnswerOrder"] != System.DBNull.Value) a.Order = System.Convert.ToInt32(rdr["AnswerOrder"]);
                    if (rdr["HelpImage"] != System.DBNull.Value)
                    {
                        a.HelpImage = ((string)rdr["HelpImage"]).Trim();
                        // The question is marked as having help as soon as any answer has a
                        // non-blank image after trimming; the flag is never set back to false
                        // here, so "  " counts as no image.
                        if (a.HelpImage.Length > 0) oQuestion.HasHelp = true;
                    }
                    if (rdr["HelpDescription"] != System.DBNull.Value)
                        a.HelpDescription = DataAccessStatic.Translate((String)rdr["HelpDescription"], TranslationTables.RoomAnswers, a.ID.ToString(), "HelpDescription", this.m_bEnableTranslator, this.m_oTranslator).Trim();
                    // As with questions, a NULL BackendName falls back to the untranslated
                    // DisplayName.
                    if (rdr["BackendName"] != System.DBNull.Value)
                        a.BackendName = (String)rdr["BackendName"];
                    else
                        a.BackendName = (String)rdr["DisplayName"];
                    // The value is converted to double first and then to float, whatever numeric
                    // type the provider returns.
                    if (rdr["FloatValue"] != System.DBNull.Value) a.FloatValue = System.Convert.ToSingle(System.Convert.ToDouble(rdr["FloatValue"]));
                    if (rdr["StringValue"] != System.DBNull.Value)
                        a.StringValue = DataAccessStatic.Translate((string)rdr["StringValue"], TranslationTables.RoomAnswers, a.AnswerID.ToString(), "StringValue", this.m_bEnableTranslator, this.m_oTranslator);
                    oQuestion.Answers.Add(a);
                }
              }
           } // end using (DbCommand cmd)

            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
        }

        // Finds the version of the instance of PKBuilder installed on the machine the app is running on
        protected override PKDataMethods DeterminePKVersionAccess()
        {
            return DataAccessStatic.DeterminePKVersionAccess(sBasePath);
        }
        #region Not implementedMembers

        /// <summary>
        /// Returns an empty list without touching the database; the capacity of 1 does not add an
        /// element.
        /// </summary>
        [Obsolete]
        public ArrayList LoadFavorite(int ID)
        {
            return new ArrayList(1); //return empty array list
        }

        [Obsolete]
        public ArrayList FindAllFavorite()
        {
            return new ArrayList(); //return empty array list
        }
        #endregion Not implementedMembers

        #region Backer
        /// <summary>
        /// Reads every SG_Backer row into a Backer while holding m_oLocker. Each property is copied
        /// in its own try block, so a NULL, a non-string value or a missing column leaves only that
        /// property unset while the row is still added. The Width column is mapped to Thickness.
        /// Any other failure, such as a query or fill error, is caught and ignored, and the method
        /// returns the items gathered so far, which may be none.
        /// </summary>
        public ArrayList GetSGBackerList()
        {
            ArrayList oItems = new ArrayList();
            lock (this.m_oLocker)
            {
                try
                {
                    DataSet ds;
                    string sSQL = "SELECT * FROM SG_Backer ";
                    using (DbCommand cmd = DBFactory.GetCommand(this.m_ProviderType, sSQL, pplusConn))
                    {
                      cmd.CommandType = System.Data.CommandType.Text;
                      using (DbDataAdapter adapter = DBFactory.GetDataAdapter ( this.m_ProviderType , cmd ))
                      {
                        ds = new DataSet();
                        // The adapter fills an in-memory DataSet, so the rows are read from memory
                        // after the command has run, not through an open reader.
                        adapter.Fill(ds);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                          foreach (DataRow row in ds.Tables[0].Rows)
                          {
                            Backer b = new Backer();
                            try
                            {
                              b.Thickness = (string)row["Width"];
                            }
                            catch
                            {
                            }
                            try
                            {
                              b.PartName = (string)row["Name"];
                            }
                            catch
                            {
                            }
                            try
                            {
                              b.PartNumber = (string)row["PartNumber"];
                            }
                            catch
                            {
                            }
                            try
                            {
                              b.Description = (string)row["Description"];
                            }
                            catch
                            {
                            }
                            try
                            {
                              b.Type = (string)row["Type"];
                            }
                            catch
                            {
                            }
                            oItems.Add(b);
                          }
                        }
                      }
                    } // end 'using (DbCommand cmd)'
                }
                catch
                {
                    /* Do nothing */
                }
            }
            return oItems;
        }

        #endregion
    }
}
