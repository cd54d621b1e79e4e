/*
 * Builds room objects filled with their questions and answers from SQL Server, and looks up
 * scheduler workstations, machines and machine groups, a workstation's branch, and inventory part
 * data. The room path runs GetRoom under the instance lock. It then runs GetRoomStandardObject to
 * hand this instance's settings and loaded lists to a new Room, and LoadRoomQuestions to read the
 * question rows. LoadRoomQuestionAnswers then fills each question's answers, and SetDefaultAnswer
 * runs last. The current schema version decides whether rooms get questions at all, and whether
 * stored procedures or inline SQL are used. Each lookup takes the same lock, opens a connection of
 * the needed type and maps only the first returned row, giving null, -1 or an empty string when
 * nothing is found.
 */
using System;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class RemoteDataAccess : IAppDataAccess, IDataAccess, System.ICloneable, System.IDisposable
    {
        /// <summary>
        /// Returns the cache entry for the current brand, or null when no cache object is loaded or
        /// it holds nothing for m_iCurrentBrandID.
        /// </summary>
        private ZALDETIA.ParadigmPlus.PKCachedData GetPKDataCache()
        {
            ZALDETIA.ParadigmPlus.PKCachedData oPKDataCache = null;
            // The key is checked before indexing, so a brand with no cached entry gives null
            // instead of going through the indexer with an unknown key.
            if (this.m_oPKDataCache != null && m_oPKDataCache.BrandCache.ContainsKey(m_iCurrentBrandID))
                oPKDataCache = m_oPKDataCache.BrandCache[m_iCurrentBrandID];
            return oPKDataCache;
        }

        /// <summary>
        /// Creates a fresh Room and wires it to this data access instance, its app config, debug
        /// flag, performance list, property bag, markup date, library object, pricing version and
        /// current quote, so the room works against the same state as this instance.
        /// </summary>
        private ZALDETIA.ParadigmPlus.Room GetRoomStandardObject()
        {
            ZALDETIA.ParadigmPlus.Room oRoom = new ZALDETIA.ParadigmPlus.Room();
            oRoom.DataAccess = this;
            oRoom.ParadigmPlusAppConfig = this.m_oAppConfig;
            oRoom.DebugMode = this.debugmode;
            oRoom.paradigmPerformanceList = this.ppl;
            oRoom.PropertyBag = this.m_ahPropertyBag;
            oRoom.MarkupDate = this.MarkupDate;
            oRoom.LibraryObject = GetLibraryClass();
            oRoom.PricingVersion = m_ePricingVersion;
            oRoom.Quote = m_oQuote;
            // Fill in some default values...
            if (m_oAppConfig != null)
            {
                oRoom.CommentRoomField = m_oAppConfig.CommentDefaultValue;
            }
            if (m_oAvailableDiscounts != null)
            {
                oRoom.AvailableDiscountInfos = m_oAvailableDiscounts;
            }
            if (m_oAvailablePromotions != null)
            {
                oRoom.AvailablePromotions = m_oAvailablePromotions;
            }
            if (m_oWarrantiesAvailable != null)
            {
                oRoom.WarrantiesAvailable = m_oWarrantiesAvailable;
            }
            return oRoom;
        }
        
        public object GetRoom()
        {
            // Holding m_sLocker for the whole build, including every database read in
            // LoadRoomQuestions, serializes this call with the other lookups here that lock the
            // same object.
            lock (this.m_sLocker)
            {
                ZALDETIA.ParadigmPlus.ARoom oRoom = this.GetRoomStandardObject();
                // The comparison relies on the order of the DBSchemaVersions members. Databases
                // older than schema 18 give a room with no questions loaded.
                if (this.m_eCurrentSchemaVersion >= ZALDETIA.ParadigmPlus.DBSchemaVersions.schema_18_doors_question_conversion)
                    this.LoadRoomQuestions(oRoom);
                return oRoom;
            }
        }

        /// <summary>
        /// Reads every room question in QuestionOrder into oRoom.RoomQuestions and then loads the
        /// answers. The question reader and its connection are finished before any answer is read,
        /// and each question opens its own connection for its answers, so a room with 12 questions
        /// uses 13 connections in turn.
        /// </summary>
        private void LoadRoomQuestions(ZALDETIA.ParadigmPlus.ARoom oRoom)
        {
            string sql;

            ZALDETIA.ParadigmPlus.QuestionInt oNewQuestion;
            System.Data.SqlClient.SqlCommand sqlcmd;

            using (System.Data.SqlClient.SqlConnection conn = this.GetSQLConnection())
            {
                // From schema 44 a stored procedure supplies the rows, otherwise inline SQL does.
                // Both must return every column read in the loop below.
                if (m_eCurrentSchemaVersion >= ZALDETIA.ParadigmPlus.DBSchemaVersions.schema_44_sp_performance)
                {
                    sqlcmd = new System.Data.SqlClient.SqlCommand(("LoadRoomQuestions"), conn);
                    sqlcmd.CommandType = System.Data.CommandType.StoredProcedure;
                }
                else
                {
                    //Get all Questions
                    sql = "SELECT Q.QuestionID, Q.Visible, Q.DisplayName, Q.QuestionType, Q.ConvertUOM, Q.QuestionOrder, Q.BackendName, Q.IncludeInAttributeDisplay, Q.DefaultAnswer ";

                    // The consistency columns are only selected from schema 33 on. The matching
                    // check at the read below must stay in step, because the reader's name indexer
                    // throws for a column the query did not return.
                    if (this.m_eCurrentSchemaVersion >= ZALDETIA.ParadigmPlus.DBSchemaVersions.schema_33_consistency_check)
                    {
                        sql += ", Q.ConsistencyCheck, Q.ConsistencyCheckLockedForExternal ";
                    }

                    sql += "FROM RoomQuestions Q ORDER BY Q.QuestionOrder";

                    sqlcmd = new System.Data.SqlClient.SqlCommand(sql, conn);
                    sqlcmd.CommandType = System.Data.CommandType.Text;
                }

                System.Data.SqlClient.SqlDataReader rsQuestions = sqlcmd.ExecuteReader();

                // Rows arrive already ordered by QuestionOrder, so questions are added to the room
                // in that order.
                while (rsQuestions.Read())
                {
                    oNewQuestion = new ZALDETIA.ParadigmPlus.QuestionInt();
                    oNewQuestion.QuestionID = Convert.ToInt32(rsQuestions["QuestionID"]);
                    // Visible is read once and stored in both properties, so DefaultVisible keeps
                    // the value as loaded even if Visible is changed later.
                    bool visible = Convert.ToBoolean(rsQuestions["Visible"]);
                    oNewQuestion.Visible = visible;
                    oNewQuestion.DefaultVisible = visible;
                    // The translation lookup is keyed by the RoomQuestions table, the question ID
                    // as text and the field name. It runs only as far as this instance's
                    // translator flag and translator allow.
                    oNewQuestion.DisplayName = DataAccessStatic.Translate(Convert.ToString(rsQuestions["DisplayName"]), ZALDETIA.ParadigmPlus.TranslationTables.RoomQuestions, oNewQuestion.QuestionID.ToString(), "DisplayName", this.m_bEnableTranslator, this.m_oTranslator);
                    // The stored integer is cast straight to QuestionTypes. A C# enum cast does
                    // not reject a number with no named member.
                    oNewQuestion.QuestionType = (ZALDETIA.ParadigmPlus.QuestionTypes)Convert.ToInt32(rsQuestions["QuestionType"]);
                    oNewQuestion.UOMConversion = Convert.ToBoolean(rsQuestions["ConvertUOM"]);
                    oNewQuestion.QuestionOrder = Convert.ToInt32(rsQuestions["QuestionOrder"]);

                    // When BackendName is NULL, the raw, untranslated DisplayName column is used
                    // instead, so BackendName is never taken from the translated text. The same
                    // local is then reused for the other nullable columns.
                    object oBackendName = rsQuestions["BackendName"];
                    if (System.DBNull.Value.Equals(oBackendName))
                    {
                        oNewQuestion.BackendName = (string)rsQuestions["DisplayName"];
                    }
                    else
                    {
                        oNewQuestion.BackendName = (string)oBackendName;
                    }

                    // For this column and the ones after it, a NULL leaves the QuestionInt
                    // property at whatever default the class gives it.
                    oBackendName = rsQuestions["IncludeInAttributeDisplay"];
                    if (!System.DBNull.Value.Equals(oBackendName))
                    {
                        oNewQuestion.IncludeInAttributeDisplay = Convert.ToBoolean(oBackendName);
                    }

                    oBackendName = rsQuestions["DefaultAnswer"];
                    if (!System.DBNull.Value.Equals(oBackendName))
                    {
                        oNewQuestion.DefaultAnswer = (string)oBackendName;
                    }

                    // This check must match the one that added the columns to the query. On older
                    // schemas the two consistency properties are not touched.
                    if (this.m_eCurrentSchemaVersion >= ZALDETIA.ParadigmPlus.DBSchemaVersions.schema_33_consistency_check)
                    {
                        oBackendName = rsQuestions["ConsistencyCheck"];
                        if (!System.DBNull.Value.Equals(oBackendName))
                        {
                            oNewQuestion.CheckConsistency = Convert.ToBoolean(oBackendName);
                        }

                        oBackendName = rsQuestions["ConsistencyCheckLockedForExternal"];
                        if (!System.DBNull.Value.Equals(oBackendName))
                        {
                            oNewQuestion.InconsistencyCheckLocked = Convert.ToBoolean(oBackendName);
                        }
                    }
                    oRoom.RoomQuestions.Add(oNewQuestion);
                }

                rsQuestions.Close();
            }

            // Next get all of the Question Answers
            foreach (ZALDETIA.ParadigmPlus.QuestionInt oQuestion in oRoom.RoomQuestions)
            {
                this.LoadRoomQuestionAnswers(oQuestion);
            }

            // SetDefaultAnswer runs last, when every question has its answer list filled. It uses
            // the config the room got from m_oAppConfig.
            DataAccessStatic.SetDefaultAnswer(oRoom.RoomQuestions, oRoom.ParadigmPlusAppConfig);
        }

        /// <summary>
        /// Appends one question's answers in AnswerOrder to oQuestion.Answers. The empty catch ends
        /// the load without any signal on any failure, including opening the connection. The
        /// question then keeps only the answers added before the failure, possibly none, and the
        /// caller continues.
        /// </summary>
        private void LoadRoomQuestionAnswers(ZALDETIA.ParadigmPlus.QuestionInt oQuestion)
        {
            System.Data.SqlClient.SqlCommand sqlcmd;

            try
            {
                ZALDETIA.ParadigmPlus.AnswerInt oNewAnswer;
                using (System.Data.SqlClient.SqlConnection conn = this.GetSQLConnection())
                {
                    // The stored procedure path from schema 44 declares an Int parameter
                    // explicitly. The inline SQL below passes the same ID through AddWithValue,
                    // which infers the type from the int.
                    if (m_eCurrentSchemaVersion >= ZALDETIA.ParadigmPlus.DBSchemaVersions.schema_44_sp_performance)
                    {
                        sqlcmd = new System.Data.SqlClient.SqlCommand(("LoadRoomQuestionAnswers"), conn);
                        sqlcmd.CommandType = System.Data.CommandType.StoredProcedure;
                        System.Data.SqlClient.SqlParameter oQuestionParam = new System.Data.SqlClient.SqlParameter("@QuestionID", System.Data.SqlDbType.Int);
                        oQuestionParam.Value = oQuestion.QuestionID;
                        sqlcmd.Parameters.Add(oQuestionParam);
                    }
                    else
                    {
                        // The inline query joins questions to answers through the
                        // RoomQuestionsToRoomAnswers link table and filters on the question, so
                        // one answer row can belong to several questions.
                        sqlcmd = new System.Data.SqlClient.SqlCommand(("SELECT A.*" + 
                                " FROM (RoomQuestions Q INNER JOIN RoomQuestionsToRoomAnswers QTA ON Q.QuestionID = QTA.QuestionID) INNER JOIN RoomAnswers A ON QTA.AnswerID = A.AnswerID" + 
                                " WHERE QTA.QuestionID=@QuestionID ORDER BY AnswerOrder"), conn);
                        sqlcmd.CommandType = System.Data.CommandType.Text;
                        sqlcmd.Parameters.AddWithValue("@QuestionID", oQuestion.QuestionID);
                    }

                    System.Data.SqlClient.SqlDataReader rsAnswers = sqlcmd.ExecuteReader();

                    while (rsAnswers.Read())
                    {
                        oNewAnswer = new ZALDETIA.ParadigmPlus.AnswerInt();
                        oNewAnswer.AnswerID = Convert.ToInt32(rsAnswers["AnswerID"]);
                        oNewAnswer.AnswerID = System.Convert.ToInt32(rsAnswers["AnswerID"]);
                        // As with questions, the loaded visibility is kept in DefaultVisible next
                        // to the live Visible value.
                        bool visible = Convert.ToBoolean(rsAnswers["Visible"]);
                        oNewAnswer.Visible = visible;
                        oNewAnswer.DefaultVisible = visible;
                        oNewAnswer.DisplayName = DataAccessStatic.Translate(System.Convert.ToString(rsAnswers["DisplayName"]), ZALDETIA.ParadigmPlus.TranslationTables.RoomAnswers, oNewAnswer.ID.ToString(), "DisplayName", this.m_bEnableTranslator, this.m_oTranslator);

                        // The direct (int) unboxing requires AnswerOrder to be a SQL int column. A
                        // NULL leaves Order at its default.
                        if (!System.DBNull.Value.Equals(rsAnswers["AnswerOrder"]))
                        {
                            oNewAnswer.Order = (int)rsAnswers["AnswerOrder"];
                        }

                        // The help image path is trimmed, and only a non-blank result marks the
                        // question as having help. An image of "  " trims to "" and leaves HasHelp
                        // alone. The flag is only ever set to true here and never cleared.
                        if (!System.DBNull.Value.Equals(rsAnswers["HelpImage"]))
                        {
                            oNewAnswer.HelpImage = ((string)rsAnswers["HelpImage"]).Trim();
                            if (oNewAnswer.HelpImage.Length > 0)
                            {
                                oQuestion.HasHelp = true;
                            }
                        }

                        if (!System.DBNull.Value.Equals(rsAnswers["HelpDescription"]))
                        {
                            // The help text is translated under the field name HelpDescription and
                            // trimmed after translation.
                            oNewAnswer.HelpDescription = DataAccessStatic.Translate(System.Convert.ToString(rsAnswers["HelpDescription"]), ZALDETIA.ParadigmPlus.TranslationTables.RoomAnswers, oNewAnswer.ID.ToString(), "HelpDescription", this.m_bEnableTranslator, this.m_oTranslator).Trim();
                        }

                        // Same fallback as for questions: a NULL BackendName takes the
                        // untranslated DisplayName column.
                        if (!System.DBNull.Value.Equals(rsAnswers["BackendName"]))
                        {
                            oNewAnswer.BackendName = (string)rsAnswers["BackendName"];
                        }
                        else
                        {
                            oNewAnswer.BackendName = (string)rsAnswers["DisplayName"];
                        }

                        if (!System.DBNull.Value.Equals(rsAnswers["FloatValue"]))
                        {
                            // The value is unboxed as double, so the column must be SQL float. It
                            // is then narrowed to single, keeping only about seven significant
                            // digits, so 1.23456789 becomes roughly 1.234568.
                            oNewAnswer.FloatValue = Convert.ToSingle((double)rsAnswers["FloatValue"]);
                        }

                        if (!System.DBNull.Value.Equals(rsAnswers["StringValue"]))
                        {
                            // StringValue is translated under its own field name, keyed by
                            // AnswerID.
                            oNewAnswer.StringValue = DataAccessStatic.Translate((string)rsAnswers["StringValue"], ZALDETIA.ParadigmPlus.TranslationTables.RoomAnswers, oNewAnswer.AnswerID.ToString(), "StringValue", this.m_bEnableTranslator, this.m_oTranslator);
                        }

                        oQuestion.Answers.Add(oNewAnswer);
                    }

                    rsAnswers.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns a new empty ArrayList for any type without touching the database. The Obsolete
        /// attribute makes the compiler warn every caller.
        /// </summary>
        [Obsolete]
        public object GetAllWorkStations(int type)
        {
            return new System.Collections.ArrayList();
        }

        /// <summary>
        /// Looks up a workstation by name on the Scheduler connection and maps the first row to a
        /// scheduling Workstation. It returns null when the connection is null or no row matches.
        /// </summary>
        public object GetWorkstationForMultiLevelBom(string WorkstationName)
        {
            lock (this.m_sLocker)
            {
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Scheduler))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetWorkstationForMultiLevelBom"), conn);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        // The timeout comes from m_oAppConfig, so this method needs the app config
                        // to be set.
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        CreateParams(cmd, "@WorkstationName", System.Data.SqlDbType.VarChar, WorkstationName);
                        System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                        System.Data.DataSet wsDS = new System.Data.DataSet();
                        adapter.Fill(wsDS, "Workstations");
                        // Tables[0] is the Workstations table that Fill just created. With zero
                        // rows, control falls through to the null return.
                        if (wsDS.Tables[0].Rows.Count > 0)
                        {
                            System.Data.DataRow wsRow = wsDS.Tables[0].Rows[0];
                            ZALDETIA.CommonLibrary.Scheduling.Workstation ws = new ZALDETIA.CommonLibrary.Scheduling.Workstation();
                            ws.ID = System.Convert.ToInt32(wsRow["ID"]);
                            // Name is taken from the argument, not from the row, so it keeps the
                            // caller's spelling.
                            ws.Name = WorkstationName;
                            if (!wsRow.IsNull("Capacity"))
                            {
                                // A Capacity value that cannot convert to single is ignored,
                                // leaving MaxCapacity at its default instead of failing the
                                // lookup.
                                try
                                {
                                    ws.MaxCapacity = System.Convert.ToSingle(wsRow["Capacity"]);
                                }
                                catch { }
                            }

                            // Description is cast directly, so the procedure must not return NULL
                            // there, or the cast throws.
                            ws.Description = (string)wsRow["Description"];
                            // Department is optional. A NULL leaves Dept unset.
                            if (wsRow["DepartmentName"] != System.DBNull.Value)
                            {
                                ws.Dept = (string)wsRow["DepartmentName"];
                            }
                            return ws;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Same mapping as the single-name overload, but filtered by department as well. Dept is
        /// set from the DeptName argument instead of a column. AddWithValue infers the string
        /// parameter type instead of the explicit VarChar used by the other overloads.
        /// </summary>
        public object GetWorkstationForMultiLevelBom(string DeptName, string WorkstationName)
        {
            lock (this.m_sLocker)
            {
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Scheduler))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetWorkstationForMultiLevelBomByWorkstationNameAndDepartmentName"), conn);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        cmd.Parameters.AddWithValue("@WorkstationName", WorkstationName);
                        cmd.Parameters.AddWithValue("@DepartmentName", DeptName);
                        System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                        System.Data.DataSet wsDS = new System.Data.DataSet();
                        adapter.Fill(wsDS, "Workstations");
                        if (wsDS.Tables[0].Rows.Count > 0)
                        {
                            System.Data.DataRow wsRow = wsDS.Tables[0].Rows[0];
                            ZALDETIA.CommonLibrary.Scheduling.Workstation ws = new ZALDETIA.CommonLibrary.Scheduling.Workstation();
                            ws.ID = System.Convert.ToInt32(wsRow["ID"]);
                            ws.Name = WorkstationName;
                            if (!wsRow.IsNull("Capacity"))
                            {
                                try
                                {
                                    ws.MaxCapacity = System.Convert.ToSingle(wsRow["Capacity"]);
                                }
                                catch { }
                            }

                            ws.Description = (string)wsRow["Description"];
                            ws.Dept = DeptName;
                            return ws;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Walks Workstation to Department to Branch with NOLOCK hints and returns the branch Guid.
        /// It returns Guid.Empty when the connection is null, no row matches or the value is NULL,
        /// so the caller cannot tell these cases apart. The result is cast to Guid, so BranchID
        /// must be a uniqueidentifier.
        /// </summary>
        [Obsolete]
        public System.Guid GetWorkStationBranch(int WorkStationID)
        {
            lock (this.m_sLocker)
            {
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Scheduler))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("select branch.BranchID from branch with (NOLOCK)  inner join Department with (NOLOCK)  on department.BranchID = Branch.BranchID inner join Workstation with (NOLOCK)  on Workstation.DeptID = Department.DeptID where workstation.ID = @WorkStationID"), conn);
                        // No CommandTimeout is set here, so the SqlCommand default applies instead
                        // of the configured timeout.
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Parameters.AddWithValue("@WorkStationID", WorkStationID);
                        Object oValue = cmd.ExecuteScalar();
                        System.Guid branchID = System.Guid.Empty;
                        if (oValue != null && oValue != System.DBNull.Value)
                        {
                            branchID = (System.Guid)oValue;
                        }
                        return branchID;
                    }
                }

                return System.Guid.Empty;
            }
        }

        /// <summary>
        /// Stored procedure version of the branch lookup, returning a boxed int branch ID. It gives
        /// 0 when the procedure returns no value or NULL, and null only when there is no
        /// connection, so callers can tell the two apart.
        /// </summary>
        public object GetWorkStationBranchV2(int WorkStationID)
        {
            lock (this.m_sLocker)
            {
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Scheduler))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetWorkStationBranchByWorkStationID"), conn);
                        // Parameters and CommandType are both set before execution, so their order
                        // here does not affect the call.
                        CreateParams(cmd, "@WorkstationID", System.Data.SqlDbType.Int, WorkStationID);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;

                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        Object oValue = cmd.ExecuteScalar();

                        if (oValue != null && oValue != System.DBNull.Value)
                        {
                            // Unboxing with (int) requires the procedure to return an int column.
                            // Any other numeric type throws.
                            return (int)oValue;
                        }
                        return 0;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Most specific workstation lookup, filtered by branch, department and workstation name.
        /// As with the two-name overload, Name and Dept echo the arguments, and DepartmentName is
        /// not read from the row.
        /// </summary>
        public object GetWorkstationForMultiLevelBom(string BranchName, string DeptName, string WorkstationName)
        {
            lock (this.m_sLocker)
            {
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Scheduler))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetWorkstationForMultiLevelBomByWorkstationNameDepartmentNameAndBranchName"), conn);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        CreateParams(cmd, "@WorkstationName", System.Data.SqlDbType.VarChar, WorkstationName);
                        CreateParams(cmd, "@DepartmentName", System.Data.SqlDbType.VarChar, DeptName);
                        CreateParams(cmd, "@BranchName", System.Data.SqlDbType.VarChar, BranchName);
                        System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                        System.Data.DataSet wsDS = new System.Data.DataSet();
                        adapter.Fill(wsDS, "Workstations");
                        if (wsDS.Tables[0].Rows.Count > 0)
                        {
                            ZALDETIA.CommonLibrary.Scheduling.Workstation ws = new ZALDETIA.CommonLibrary.Scheduling.Workstation();
                            System.Data.DataRow wsRow = wsDS.Tables[0].Rows[0];
                            ws.ID = System.Convert.ToInt32(wsRow["ID"]);
                            ws.Name = WorkstationName;
                            if (!wsRow.IsNull("Capacity"))
                            {
                                try
                                {
                                    ws.MaxCapacity = System.Convert.ToSingle(wsRow["Capacity"]);
                                }
                                catch { }

                            }
                            ws.Description = (string)wsRow["Description"];
                            ws.Dept = DeptName;
                            return ws;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Finds a machine by its name and group name and maps the first row to a Machine with both
        /// its own and its group's ID and name. It returns null when the connection is null or
        /// nothing matches. Name and GroupName are cast directly and must not be NULL.
        /// </summary>
        public object GetMachineAndGroup(string MachineName, string MachineGroupName)
        {
            lock (this.m_sLocker)
            {
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Scheduler))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetMachineAndGroupByMachineNameAndMachineGroupName"), conn);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        CreateParams(cmd, "@MachineName", System.Data.SqlDbType.VarChar, MachineName);
                        CreateParams(cmd, "@MachineGroupName", System.Data.SqlDbType.VarChar, MachineGroupName);
                        System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                        System.Data.DataSet wsDS = new System.Data.DataSet();
                        adapter.Fill(wsDS, "IntegrationMachines");

                        if (wsDS.Tables[0].Rows.Count > 0)
                        {
                            ZALDETIA.CommonLibrary.Scheduling.Machine ret = new ZALDETIA.CommonLibrary.Scheduling.Machine();
                            System.Data.DataRow wsRow = wsDS.Tables[0].Rows[0];
                            ret.MachineID = System.Convert.ToInt32(wsRow["MachineID"]);
                            ret.MachineName = (string)wsRow["Name"];
                            ret.GroupID = System.Convert.ToInt32(wsRow["GroupID"]);
                            ret.GroupName = (string)wsRow["GroupName"];
                            return ret;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Finds a machine group by name and returns its ID and name from the first row, or null
        /// when the connection is null or nothing matches.
        /// </summary>
        public object GetMachineGroup(string GroupName)
        {
            lock (this.m_sLocker)
            {
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Scheduler))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetMachineGroupByMachineGroupName"), conn);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        CreateParams(cmd, "@MachineGroupName", System.Data.SqlDbType.VarChar, GroupName);
                        System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                        System.Data.DataSet wsDS = new System.Data.DataSet();
                        adapter.Fill(wsDS, "MachineGroups");

                        if (wsDS.Tables[0].Rows.Count > 0)
                        {
                            ZALDETIA.CommonLibrary.Scheduling.MachineGroup ret = new ZALDETIA.CommonLibrary.Scheduling.MachineGroup();
                            System.Data.DataRow wsRow = wsDS.Tables[0].Rows[0];
                            ret.GroupID = System.Convert.ToInt32(wsRow["MachineGroupID"]);
                            ret.GroupName = (string)wsRow["Name"];
                            return ret;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Looks up a workstation by name as a WorkCenter. Unlike the MultiLevelBom lookups, it
        /// builds the result before checking rows, so an unknown name still gives a non-null
        /// WorkCenter with only its defaults. Null comes back only when there is no connection.
        /// </summary>
        public object GetWorkstation(string name)
        {
            lock (this.m_sLocker)
            {
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Scheduler))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetWorkstationByName"), conn);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        CreateParams(cmd, "@WorkstationName", System.Data.SqlDbType.VarChar, name);
                        System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                        System.Data.DataSet wsDS = new System.Data.DataSet();
                        adapter.Fill(wsDS, "Workstations");

                        ZALDETIA.ParadigmPlus.AWorkCenter ret = new ZALDETIA.ParadigmPlus.WorkCenter();

                        if (wsDS.Tables[0].Rows.Count > 0)
                        {
                            System.Data.DataRow wsRow = wsDS.Tables[0].Rows[0];
                            ret.ID = System.Convert.ToInt32(wsRow["ID"]);
                            ret.Name = name;
                            // Same Capacity handling as the scheduling lookups: a NULL or a value
                            // that fails conversion leaves MaxCapacity at its default.
                            if (!wsRow.IsNull("Capacity"))
                            {
                                try
                                {
                                    ret.MaxCapacity = System.Convert.ToSingle(wsRow["Capacity"]);
                                }
                                catch { }
                            }
                            ret.Description = (string)wsRow["Description"];
                            if (wsRow["DepartmentName"] != System.DBNull.Value)
                            {
                                ret.Dept = (string)wsRow["DepartmentName"];
                            }
                        }

                        return ret;
                    }
                }

                return null;
            }
        }

        public double GetItemMasterPartLeadTime(string Code)
        {
            lock (this.m_sLocker)
            {
                double temp = -1;
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Inventory))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetItemMasterPartLeadTime"), conn);
                        CreateParams(cmd, "@Code", System.Data.SqlDbType.VarChar, Code);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                temp = Convert.ToDouble(reader[0]);
                            }
                        }
                    }
                }

                return temp;
            }
        }

        /// <summary>
        /// Quantity on hand for a part code, read the same way as the lead time. It gives -1 when
        /// there is no connection or no row, so a real quantity of -1 cannot be told from "not
        /// found".
        /// </summary>
        public double GetItemMasterPartQtyOnHand(string Code)
        {
            lock (this.m_sLocker)
            {
                double dRetValue = -1;
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Inventory))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetItemMasterPartQtyOnHand"), conn);
                        CreateParams(cmd, "@Code", System.Data.SqlDbType.VarChar, Code);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                dRetValue = Convert.ToDouble(reader[0]);
                            }
                        }
                    }
                }

                return dRetValue;
            }
        }

        /// <summary>
        /// Uses the same procedure as the single-argument overload, narrowed by location code.
        /// </summary>
        public double GetItemMasterPartQtyOnHand(string Code, string LocationCode)
        {
            // The extra @LocationCode parameter is the only difference from the single-argument
            // overload, so the same procedure must accept it. The -1 sentinel means the same thing
            // here.
            lock (this.m_sLocker)
            {
                double temp = -1;
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Inventory))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetItemMasterPartQtyOnHand"), conn);
                        CreateParams(cmd, "@Code", System.Data.SqlDbType.VarChar, Code);
                        CreateParams(cmd, "@LocationCode", System.Data.SqlDbType.VarChar, LocationCode);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                temp = Convert.ToDouble(reader[0]);
                            }
                        }
                    }
                }


                return temp;
            }
        }

        /// <summary>
        /// Asks GetItemMasterPartNextSize for the size in a group that follows StartingSize, sent
        /// as a SQL float. It returns "" when there is no connection or no row. GetString throws if
        /// the returned value is NULL or not a string.
        /// </summary>
        public string GetItemMasterPartNextSize(string GroupName, double StartingSize)
        {
            lock (this.m_sLocker)
            {
                string sRetValue = "";
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Inventory))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetItemMasterPartNextSize"), conn);
                        CreateParams(cmd, "@GroupName", System.Data.SqlDbType.VarChar, GroupName);
                        CreateParams(cmd, "@StartingSize", System.Data.SqlDbType.Float, StartingSize);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                sRetValue = reader.GetString(0);
                            }
                        }
                    }
                }

                return sRetValue;
            }
        }

        /// <summary>
        /// Uses the same procedure as the two-argument overload, narrowed by location code.
        /// </summary>
        public string GetItemMasterPartNextSize(string GroupName, double StartingSize, string LocationCode)
        {
            // Identical to the two-argument overload apart from the extra @LocationCode parameter.
            // An empty string still means nothing was found.
            lock (this.m_sLocker)
            {
                string sRetValue = "";
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Inventory))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetItemMasterPartNextSize"), conn);
                        CreateParams(cmd, "@GroupName", System.Data.SqlDbType.VarChar, GroupName);
                        CreateParams(cmd, "@StartingSize", System.Data.SqlDbType.Float, StartingSize);
                        CreateParams(cmd, "@LocationCode", System.Data.SqlDbType.VarChar, LocationCode);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                sRetValue = reader.GetString(0);
                            }
                        }
                    }
                }

                return sRetValue;
            }
        }

        /// <summary>
        /// Weight of a part code, with -1 for no connection or no row. As in the other numeric
        /// lookups, a NULL weight throws instead of giving -1.
        /// </summary>
        public double GetItemMasterPartWeight(string Code)
        {
            lock (this.m_sLocker)
            {
                double dRetValue = -1;

                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Inventory))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetItemMasterPartWeight"), conn);
                        CreateParams(cmd, "@Code", System.Data.SqlDbType.VarChar, Code);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                dRetValue = Convert.ToDouble(reader[0]);
                            }
                        }
                    };
                }

                return dRetValue;
            }
        }

        /// <summary>
        /// Cost of a part code, with the same -1 sentinel. This lookup is the only one here that
        /// disposes its SqlCommand through a using block.
        /// </summary>
        public double GetItemMasterPartCost(string Code)
        {
         
            lock (this.m_sLocker)
            {

                double dRetValue = -1;

                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Inventory))
                {
                    if (conn != null)
                    {
                        using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetItemMasterPartCost"), conn))
                        {
                            CreateParams(cmd, "@Code", System.Data.SqlDbType.VarChar, Code);
                            cmd.CommandType = System.Data.CommandType.StoredProcedure;
                            cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                            using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                            {
                                if (reader.Read())
                                {
                                    dRetValue = Convert.ToDouble(reader[0]);
                                }
                            }
                        }
                    }
                }

                return dRetValue;
            }
        }

        /// <summary>
        /// Description of a part code from the first column of the first row. It returns "" when
        /// there is no connection or no row, and GetString throws when the value is NULL.
        /// </summary>
        public string GetItemMasterPartDescription(string Code)
        {
            lock (this.m_sLocker)
            {
                string sRetValue = "";
                using (System.Data.SqlClient.SqlConnection conn = GetSQLConnection(SQLConnectionTypes.Inventory))
                {
                    if (conn != null)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(("GetItemMasterPartDescription"), conn);
                        CreateParams(cmd, "@Code", System.Data.SqlDbType.VarChar, Code);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandTimeout = this.m_oAppConfig.CommandTimeOut;
                        using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                sRetValue = reader.GetString(0);
                            }
                        }
                    }
                }

                return sRetValue;
            }
        }
    }
}
