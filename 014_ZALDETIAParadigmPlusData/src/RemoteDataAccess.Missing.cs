// Members of RemoteDataAccess that its pieces call and that no piece holds (part 014), written as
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
