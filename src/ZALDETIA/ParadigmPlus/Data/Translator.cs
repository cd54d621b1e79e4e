// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Translated catalogue texts for the current UI culture. The catalogue's Translations table
    /// holds one row per text: the table (TranslationTables name), the key column value, the
    /// translated column, the culture and the text. LoadAllTranslationData reads the rows of the
    /// culture once; Translate answers from them and falls back to the default text.
    /// </summary>
    public class Translator : IDisposable
    {
        /// <summary>The columns that have translations, per table, as found in the loaded data.</summary>
        private static readonly Dictionary<TranslationTables, List<string>> s_dicColumns = new Dictionary<TranslationTables, List<string>>();

        private readonly string m_sDataBaseLocation;
        private readonly bool m_bLocal;
        private readonly string m_sBrabeRenDB;
        private Dictionary<string, string> m_dicTexts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// DataBaseLocation is the catalogue: a file (local SQLite, or .mdb) or a SQL Server
        /// connection string.
        /// </summary>
        public Translator(string DataBaseLocation, bool CurrentCultureOnly, string BrabeRenDB)
        {
            m_sDataBaseLocation = DataBaseLocation;
            m_bLocal = File.Exists(DataBaseLocation ?? string.Empty);
            m_sBrabeRenDB = BrabeRenDB;
            this.CultureName = CultureInfo.CurrentUICulture.Name;
        }

        /// <summary>The culture whose texts are used.</summary>
        public string CultureName { get; set; }

        /// <summary>Reads the translations of CultureName (no rows when the catalogue has no table).</summary>
        public void LoadAllTranslationData(PKDataMethods PKDataMethod, DBSchemaVersions SchemaVersion)
        {
            Dictionary<string, string> dicTexts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            DataProviderType eProvider = !m_bLocal ? DataProviderType.SqlServer
                : (m_sDataBaseLocation.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase) ? DataProviderType.MsftAccess : DataProviderType.Sqlite);
            string sConnection = !m_bLocal ? m_sDataBaseLocation
                : (eProvider == DataProviderType.Sqlite ? "Data Source=" + m_sDataBaseLocation + ";Read Only=True"
                    : "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_sDataBaseLocation);
            using (DbConnection conn = DBFactory.GetConnection(eProvider, sConnection))
            {
                conn.Open();
                using (DbCommand cmd = DBFactory.GetCommand(eProvider, "SELECT TableName, KeyValue, ColumnName, TranslatedText FROM Translations WHERE CultureName = @Culture", conn))
                {
                    cmd.Parameters.Add(DBFactory.GetParameter(eProvider, "@Culture", CultureName));
                    DbDataReader r;
                    try
                    {
                        r = cmd.ExecuteReader();
                    }
                    catch (DbException)
                    {
                        // A catalogue without the Translations table has nothing to translate.
                        m_dicTexts = dicTexts;
                        return;
                    }
                    using (r)
                    {
                        while (r.Read())
                        {
                            string sTable = r.GetString(0);
                            string sColumn = r.GetString(2);
                            dicTexts[MakeKey(sTable, r.GetValue(1).ToString(), sColumn)] = r.IsDBNull(3) ? null : r.GetString(3);
                            TranslationTables eTable;
                            if (Enum.TryParse(sTable, true, out eTable))
                            {
                                lock (s_dicColumns)
                                {
                                    List<string> lColumns;
                                    if (!s_dicColumns.TryGetValue(eTable, out lColumns))
                                    {
                                        lColumns = new List<string>();
                                        s_dicColumns[eTable] = lColumns;
                                    }
                                    if (!lColumns.Contains(sColumn, StringComparer.OrdinalIgnoreCase))
                                    {
                                        lColumns.Add(sColumn);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            m_dicTexts = dicTexts;
        }

        private static string MakeKey(string Table, string KeyValue, string Column)
        {
            return Table + "\u0001" + KeyValue + "\u0001" + Column;
        }

        /// <summary>The translation of the column of a row (by its key value); Default when there is none.</summary>
        public string Translate(string Default, TranslationTables Table, string KeyColumnValue, string ColumnToTranslate)
        {
            string sText;
            if (m_dicTexts.TryGetValue(MakeKey(Table.ToString(), KeyColumnValue ?? string.Empty, ColumnToTranslate ?? string.Empty), out sText) && !string.IsNullOrEmpty(sText))
            {
                return sText;
            }
            return Default;
        }

        /// <summary>The columns of the table that have translations in the loaded data.</summary>
        public static List<string> GetTranslationColumnsForTable(TranslationTables Table)
        {
            lock (s_dicColumns)
            {
                List<string> lColumns;
                return s_dicColumns.TryGetValue(Table, out lColumns) ? new List<string>(lColumns) : new List<string>();
            }
        }

        /// <summary>Whether a configurator setting (by name) has translated values.</summary>
        public static bool IsTranslatableConfiguratorSetting(string SettingName)
        {
            return GetTranslationColumnsForTable(TranslationTables.ConfiguratorSettings).Contains(SettingName, StringComparer.OrdinalIgnoreCase)
                || GetTranslationColumnsForTable(TranslationTables.ConfiguratorSetting).Contains(SettingName, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>A copy that shares the loaded texts and holds no connection.</summary>
        public object CreateCloneWithoutConnections()
        {
            Translator oClone = new Translator(m_sDataBaseLocation, true, m_sBrabeRenDB);
            oClone.CultureName = CultureName;
            oClone.m_dicTexts = m_dicTexts;
            return oClone;
        }

        public void Dispose()
        {
            m_dicTexts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
