// The translation members of RemoteDataAccess that its pieces call (part 014), written as
// LocalDataAccess has them.
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class RemoteDataAccess
    {
        public string TranslateMessage(string defaultValue, string keyColumnValue, TranslationTables translationTable, string toTranslateColumnName)
        {
            // With no translator the default is returned as is.
            if (m_oTranslator != null)
            {
                return DataAccessStatic.Translate(defaultValue, translationTable, keyColumnValue, toTranslateColumnName, m_bEnableTranslator, m_oTranslator);
            }
            return defaultValue;
        }
    }
}
