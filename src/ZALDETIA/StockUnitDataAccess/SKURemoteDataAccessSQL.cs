// Missing type of the server data layer (part 048), written from its callers.
using System;

namespace ZALDETIA.StockUnitDataAccess
{
    /// <summary>
    /// The stock unit (SKU) data access on the server database.
    /// </summary>
    public partial class SKURemoteDataAccessSQL : IStockUnitDataAccess, IDisposable
    {
        private string m_sDataBaseLocation;

        public string ConnectionString
        {
            get { return m_sDataBaseLocation; }
        }

        public void Initialize(string DataBaseLocation)
        {
            m_sDataBaseLocation = DataBaseLocation;
        }

        /// <summary>A data access on the same database.</summary>
        public object Clone(object p0)
        {
            SKURemoteDataAccessSQL clone = new SKURemoteDataAccessSQL();
            clone.Initialize(m_sDataBaseLocation);
            return clone;
        }

        /// <summary>A copy on the same (or the given) database.</summary>
        public IStockUnitDataAccess Clone(string DataBaseLocation)
        {
            SKURemoteDataAccessSQL oClone = new SKURemoteDataAccessSQL();
            oClone.Initialize(DataBaseLocation ?? m_sDataBaseLocation);
            return oClone;
        }

        public void Dispose()
        {
        }
    }
}
