/*
 * Reads the database connection string from the DSN app setting on every access.
 */
using System.Configuration;

namespace PelriTix
{
    public static class Configuration
    {
        public static string BraberenConnectionString { get { return ConfigurationManager.AppSettings["DSN"].ToString(); } }
    }
}
