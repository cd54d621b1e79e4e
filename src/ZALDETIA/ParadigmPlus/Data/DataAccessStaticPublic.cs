// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Data;
using System.Globalization;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Catalogue look-ups shared by the local and the server data access. Catalogue-wide
    /// settings are rows of TemplateSettings ([Name], [Value]).
    /// </summary>
    public static class DataAccessStaticPublic
    {
        /// <summary>
        /// The catalogue's schema revision (TemplateSettings 'SchemaVersion'); FirstVersion when
        /// the catalogue does not record one.
        /// </summary>
        public static DBSchemaVersions GetDBSchemaVersion(IDbConnection Connection, bool Remote)
        {
            string sValue = GetTemplateSetting(Connection, "SchemaVersion");
            int iVersion;
            return int.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out iVersion)
                ? (DBSchemaVersions)iVersion : DBSchemaVersions.FirstVersion;
        }

        /// <summary>Where the grille questions come in the question order (TemplateSettings 'GrilleQuestionGroupOrder'; 0 when unset).</summary>
        public static int GetGrilleQuestionGroupOrder(IDbConnection Connection, bool Remote, DBSchemaVersions SchemaVersion)
        {
            string sValue = GetTemplateSetting(Connection, "GrilleQuestionGroupOrder");
            int iOrder;
            return int.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out iOrder) ? iOrder : 0;
        }

        /// <summary>
        /// The grille question group shared by the windows of the catalogue, made once and kept in Cached: its
        /// order, the group row of GrilleQuestionGroup and, from GrilleQuestionGroupQuestions, its grille type
        /// (QuestionType 0) and grille pattern (QuestionType 1) questions, their texts translated when
        /// EnableTranslator. A catalogue without these tables gives a group with only its order (no grilles shown).
        /// </summary>
        public static GrilleQuestionGroup GetGrilleQuestionGroupFull(IDbConnection Connection, bool Remote, DBSchemaVersions SchemaVersion,
            bool EnableTranslator, Translator Translator, ref GrilleQuestionGroup Cached)
        {
            if (Cached == null)
            {
                GrilleQuestionGroup oGroup = new GrilleQuestionGroup();
                oGroup.GroupOrder = GetGrilleQuestionGroupOrder(Connection, Remote, SchemaVersion);
                string sNoLock = Remote ? " WITH (NOLOCK)" : string.Empty;
                try
                {
                    object oGroupID = null;
                    using (IDbCommand cmd = Connection.CreateCommand())
                    {
                        cmd.CommandText = "SELECT GroupID, DisplayName, BackendName, Visible FROM GrilleQuestionGroup" + sNoLock;
                        using (IDataReader rdr = cmd.ExecuteReader())
                        {
                            if (rdr.Read())
                            {
                                oGroupID = rdr["GroupID"];
                                oGroup.Name = DataAccessStatic.Translate(rdr["DisplayName"].ToString(), TranslationTables.QuestionGroup,
                                    oGroupID.ToString(), "DisplayName", EnableTranslator, Translator);
                                oGroup.BackendName = rdr["BackendName"].ToString();
                                oGroup.Visible = rdr["Visible"] != DBNull.Value && Convert.ToBoolean(rdr["Visible"]);
                            }
                        }
                    }
                    if (oGroupID != null)
                    {
                        using (IDbCommand cmd = Connection.CreateCommand())
                        {
                            cmd.CommandText = "SELECT QuestionID, QuestionType, DisplayName, BackendName, Visible FROM GrilleQuestionGroupQuestions" + sNoLock +
                                " WHERE GroupID = @GroupID";
                            IDbDataParameter p = cmd.CreateParameter();
                            p.ParameterName = "@GroupID";
                            p.Value = oGroupID;
                            cmd.Parameters.Add(p);
                            using (IDataReader rdr = cmd.ExecuteReader())
                            {
                                while (rdr.Read())
                                {
                                    GrilleQuestion oQuestion = new GrilleQuestion();
                                    oQuestion.DisplayName = DataAccessStatic.Translate(rdr["DisplayName"].ToString(), TranslationTables.Question,
                                        rdr["QuestionID"].ToString(), "DisplayName", EnableTranslator, Translator);
                                    oQuestion.BackendName = rdr["BackendName"].ToString();
                                    oQuestion.Visible = rdr["Visible"] != DBNull.Value && Convert.ToBoolean(rdr["Visible"]);
                                    if (Convert.ToInt32(rdr["QuestionType"]) == 0)
                                        oGroup.GrilleTypeQuestion = oQuestion;
                                    else
                                        oGroup.GrillePatternQuestion = oQuestion;
                                }
                            }
                        }
                    }
                }
                catch (System.Data.Common.DbException)
                {
                    // A catalogue without the grille question tables shows no grille questions.
                }
                Cached = oGroup;
            }
            return Cached;
        }

        /// <summary>The price modification texts are translated with the other catalogue texts; nothing is read apart.</summary>
        public static void LoadPriceModsTranslations(IDbConnection Connection, bool Remote)
        {
        }

        private static string GetTemplateSetting(IDbConnection Connection, string Name)
        {
            using (IDbCommand cmd = Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT [Value] FROM TemplateSettings WHERE [Name] = @Name";
                IDbDataParameter p = cmd.CreateParameter();
                p.ParameterName = "@Name";
                p.Value = Name;
                cmd.Parameters.Add(p);
                try
                {
                    object o = cmd.ExecuteScalar();
                    return o == null || o == DBNull.Value ? null : o.ToString();
                }
                catch (System.Data.Common.DbException)
                {
                    // A catalogue without TemplateSettings records no settings.
                    return null;
                }
            }
        }
    }
}
