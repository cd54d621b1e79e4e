// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Data;
using System.Data.SqlClient;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// A connection made only when first asked for: either an existing (open) connection handed
    /// in, or a SQL Server connection string that is opened on first use of Connection and
    /// closed on Dispose. A connection handed in is left open.
    /// </summary>
    public class OnDemandConnection : IDisposable
    {
        private readonly string m_sConnectionString;
        private IDbConnection m_oConnection;
        private bool m_bOwned;

        public OnDemandConnection(IDbConnection Connection)
        {
            m_oConnection = Connection;
        }

        public OnDemandConnection(string ConnectionString)
        {
            m_sConnectionString = ConnectionString;
        }

        public IDbConnection Connection
        {
            get
            {
                if (m_oConnection == null)
                {
                    m_oConnection = new SqlConnection(m_sConnectionString);
                    m_oConnection.Open();
                    m_bOwned = true;
                }
                return m_oConnection;
            }
        }

        public void Dispose()
        {
            if (m_bOwned && m_oConnection != null)
            {
                m_oConnection.Dispose();
                m_oConnection = null;
                m_bOwned = false;
            }
        }
    }
}
