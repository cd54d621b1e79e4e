// Missing piece of the catalogue data layer (part 014), written from its callers (012 business logic):
// the product list, series family and grille-question-name reads of RemoteDataAccess, as LocalDataAccess has them.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class RemoteDataAccess : IAppDataAccess
    {
        public void GetAllGrilleAppAndGrillePatternQuestionDisplayNames(List<string> AllGrilleAppQuestions, List<string> AllGrillePatternQuestions)
        {
            // Each call opens its own connection from GetSQLConnection, and the using block
            // disposes it when the read ends.
            using (SqlConnection pplusConn = GetSQLConnection())
            {
                // The two lists passed in are the results: the static read fills them, and nothing
                // is returned.
                DataAccessStatic.GetAllGrilleAppAndGrillePatternQuestionDisplayNames(AllGrilleAppQuestions, AllGrillePatternQuestions,
                    pplusConn, m_bEnableTranslator, m_oTranslator, true, this.ePKDataMethod);
            }
        }

        /// <summary>The series family of the ID; the cache is loaded on first use.</summary>
        public Template GetSeriesFamily(int seriesFamilyID)
        {
            // The cache is loaded once per instance, so after the first call every look-up is
            // served from memory and later database changes are not seen. Clones made by
            // MemberwiseClone share this cache reference when it was loaded before cloning.
            if (this.m_oSeriesFamilyCache == null)
            {
                using (SqlConnection pplusConn = GetSQLConnection())
                {
                    this.m_oSeriesFamilyCache = DataAccessStatic.GetSeriesFamilyCache(pplusConn, this.m_eCurrentSchemaVersion, this.m_bEnableTranslator, this.m_oTranslator);
                }
            }
            Template returnSeries = null;
            // An unknown ID leaves returnSeries null, and that null is returned.
            this.m_oSeriesFamilyCache.TryGetValue(seriesFamilyID, out returnSeries);
            return returnSeries;
        }

        public List<ProductListInfo> GetProductLists()
        {
            using (SqlConnection pplusConn = GetSQLConnection())
            {
                // Returning inside the using block still disposes the connection, after the list
                // is built.
                return DataAccessStatic.GetProductLists(pplusConn, this.CurrentBrandID, this.m_bEnableTranslator, this.m_oTranslator,
                    this.ConfiguratorImagesRelativePath, this.m_eCurrentSchemaVersion);
            }
        }

        public QuestionList GetProductListQuestions(Int32 productListID)
        {
            // Databases older than Version95 give an empty question list here, without a
            // connection being opened.
            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version95)
            {
                return new QuestionList();
            }
            using (SqlConnection pplusConn = GetSQLConnection())
            {
                return DataAccessStatic.GetProductListQuestions(pplusConn, null, productListID, this.m_bEnableTranslator, this.m_oTranslator);
            }
        }

        public List<ProductListTile> GetProductListTiles(Int32 productListID)
        {
            // This is the same schema gate as GetProductListQuestions: an empty list, and no
            // connection.
            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version95)
            {
                return new List<ProductListTile>();
            }
            using (SqlConnection pplusConn = GetSQLConnection())
            {
                return DataAccessStatic.GetProductListTiles(pplusConn, null, productListID, this.CurrentBrandID,
                    this.ConfiguratorImagesRelativePath, this.m_bEnableTranslator, this.m_oTranslator);
            }
        }

        public ProductListTile GetProductListTile(Int32 productListID, String productListTileBackendName)
        {
            // Here the old-schema answer is null rather than empty, so callers must check for
            // null.
            if (m_eCurrentSchemaVersion < DBSchemaVersions.Version95)
            {
                return null;
            }
            using (SqlConnection pplusConn = GetSQLConnection())
            {
                return DataAccessStatic.GetProductListTile(pplusConn, null, productListID, productListTileBackendName, this.CurrentBrandID,
                    this.ConfiguratorImagesRelativePath, this.m_bEnableTranslator, this.m_oTranslator, this.m_eCurrentSchemaVersion);
            }
        }
    }
}
