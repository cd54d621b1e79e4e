// Members of RemoteDataAccess that its pieces call and that no piece holds (part 014), written as
// LocalDataAccess has them.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class RemoteDataAccess
    {
        [Obsolete("You should use the overloaded method which requires to pass in key column and translate column parameters")]
        public string TranslateMessage(string keyColumnValue, TranslationTables translationTable)
        {
            // As LocalDataAccess: only a table with exactly one translated column can be handled;
            // otherwise, and without a translator, the key is returned unchanged.
            if (m_oTranslator != null)
            {
                List<string> columnNames = Translator.GetTranslationColumnsForTable(translationTable);
                if (columnNames != null && columnNames.Count == 1)
                {
                    return DataAccessStatic.Translate(keyColumnValue, translationTable, keyColumnValue, columnNames[0], m_bEnableTranslator, m_oTranslator);
                }
            }
            return keyColumnValue;
        }

        public string TranslateMessage(string defaultValue, string keyColumnValue, TranslationTables translationTable, string toTranslateColumnName)
        {
            // With no translator the default is returned as is.
            if (m_oTranslator != null)
            {
                return DataAccessStatic.Translate(defaultValue, translationTable, keyColumnValue, toTranslateColumnName, m_bEnableTranslator, m_oTranslator);
            }
            return defaultValue;
        }

        /// <summary>The mulled window group of the wrapping, without a particular window or window set (as LocalDataAccess asks for it).</summary>
        public object GetMullWindowGroup(int WrapID)
        {
            return GetMullWindowGroup(WrapID, -1, -1);
        }

        /// <summary>
        /// A copy of this data access for another configuration (null keeps this one's): it shares
        /// the connections' settings and caches, and is marked as a clone.
        /// </summary>
        public object Clone(ParadigmPlusAppConfig appConfig)
        {
            RemoteDataAccess oClone = (RemoteDataAccess)MemberwiseClone();
            oClone.IsClone = true;
            if (appConfig != null)
            {
                oClone.m_oAppConfig = appConfig;
            }
            return oClone;
        }
    }
}
