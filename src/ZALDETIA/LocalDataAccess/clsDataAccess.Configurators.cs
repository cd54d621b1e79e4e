using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;

namespace ZALDETIA.LocalDataAccess
{
    /// <summary>
    /// The installed configurators and their catalogue (PK) versions in the local database.
    /// </summary>
    public partial class clsDataAccess
    {
        private const string SELECT_CONFIGURATOR = "SELECT c.ConfiguratorID, c.ConfiguratorName, c.ConfiguratorType, c.AssemblyName, c.ClassName, v.PKVersion, v.Preferences FROM Configurators c LEFT JOIN PKVersions v ON v.ConfiguratorID = c.ConfiguratorID AND v.PKVersion = (SELECT MAX(PKVersion) FROM PKVersions WHERE ConfiguratorID = c.ConfiguratorID AND (Valid = 1 OR @p0 = 0))";

        private List<ConfiguratorStruct> ReadConfigurators(string sql, params object[] values)
        {
            List<ConfiguratorStruct> oList = new List<ConfiguratorStruct>();
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, sql, values))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        oList.Add(new ConfiguratorStruct
                        {
                            ConfiguratorID = new Guid(r.GetString(0)),
                            ConfiguratorName = r.GetString(1),
                            ConfiguratorType = (int)r.GetInt64(2),
                            AssemblyName = r.IsDBNull(3) ? string.Empty : r.GetString(3),
                            ClassName = r.IsDBNull(4) ? string.Empty : r.GetString(4),
                            PKVersion = r.IsDBNull(5) ? 0 : (int)r.GetInt64(5),
                            Preferences = r.IsDBNull(6) ? string.Empty : r.GetString(6)
                        });
                    }
                }
            }
            return oList;
        }

        /// <summary>Every configurator with its newest (valid only, when asked) catalogue version.</summary>
        public ConfiguratorStructList GetAllConfigurators(bool ValidOnly, bool IncludeAll)
        {
            // a ConfiguratorStructList: the update to the latest PK keeps it as one
            ConfiguratorStructList oList = new ConfiguratorStructList();
            oList.AddRange(ReadConfigurators(SELECT_CONFIGURATOR + " ORDER BY c.ConfiguratorName", ValidOnly ? 1 : 0));
            return oList;
        }

        /// <summary>Every configurator with its newest catalogue version; test versions only when asked.</summary>
        public ConfiguratorStructList GetAllConfigurators(bool IncludeTestPK)
        {
            return GetAllConfigurators(!IncludeTestPK, true);
        }

        /// <summary>Every configurator with its newest catalogue version (SylaTro's PK version).</summary>
        public ConfiguratorStructList GetAllConfigurators()
        {
            ConfiguratorStructList oList = new ConfiguratorStructList();
            oList.AddRange(GetAllConfigurators(false, true));
            return oList;
        }

        /// <summary>The configurator with its newest catalogue version.</summary>
        public ConfiguratorStruct GetNewestVersion(Guid ConfiguratorID)
        {
            List<ConfiguratorStruct> oList = ReadConfigurators(SELECT_CONFIGURATOR + " WHERE c.ConfiguratorID = @p1", 0, ConfiguratorID);
            return oList.Count > 0 ? oList[0] : new ConfiguratorStruct();
        }

        /// <summary>The ID of the configurator of a type; empty when none is installed.</summary>
        public Guid GetConfiguratorID(ConfiguratorTypes ConfiguratorType)
        {
            object o = ExecuteScalar("SELECT ConfiguratorID FROM Configurators WHERE ConfiguratorType = @p0 LIMIT 1", (int)ConfiguratorType);
            return o == null ? Guid.Empty : new Guid((string)o);
        }

        /// <summary>The newest catalogue version of a configurator (valid ones only unless IncludeInvalid); 0 when none.</summary>
        public int GetLatestValidPKVersion(Guid ConfiguratorID, bool IncludeInvalid, bool RespectUserBrandAccess)
        {
            object o = ExecuteScalar("SELECT MAX(PKVersion) FROM PKVersions WHERE ConfiguratorID = @p0 AND (Valid = 1 OR @p1 = 1)", ConfiguratorID, IncludeInvalid ? 1 : 0);
            return o == null ? 0 : Convert.ToInt32(o);
        }

        /// <summary>The ID of the configurator's newest valid catalogue version; Guid.Empty when none.</summary>
        public Guid GetCurrentVersionID(Guid ConfiguratorID)
        {
            object o = ExecuteScalar("SELECT VersionID FROM PKVersions WHERE ConfiguratorID = @p0 AND Valid = 1 AND VersionID IS NOT NULL ORDER BY PKVersion DESC LIMIT 1", ConfiguratorID);
            return o == null ? Guid.Empty : new Guid((string)o);
        }

        /// <summary>The configurator and catalogue version of a version ID; null when it is not installed.</summary>
        public ConfiguratorStruct GetVersionInfo(Guid VersionID)
        {
            List<ConfiguratorStruct> oList = ReadConfigurators("SELECT c.ConfiguratorID, c.ConfiguratorName, c.ConfiguratorType, c.AssemblyName, c.ClassName, v.PKVersion, v.Preferences FROM Configurators c JOIN PKVersions v ON v.ConfiguratorID = c.ConfiguratorID WHERE v.VersionID = @p0", VersionID);
            if (oList.Count == 0)
                return null;
            oList[0].Version = VersionID;
            return oList[0];
        }

        public string GetPKVersionXML(int ConfiguratorType, int PKVersion)
        {
            return (string)ExecuteScalar("SELECT v.PKVersionXML FROM PKVersions v JOIN Configurators c ON c.ConfiguratorID = v.ConfiguratorID WHERE c.ConfiguratorType = @p0 AND v.PKVersion = @p1", ConfiguratorType, PKVersion);
        }

        /// <summary>
        /// The brands the user may work with here: those of the catalogues installed on this machine
        /// (a user only receives the catalogues of brands available to him).
        /// </summary>
        public List<int> GetBrandsAllowed(BrandFilterType BrandFilter, Guid UserID, Guid? ClientID, bool IncludeInactive)
        {
            List<int> oList = new List<int>();
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT DISTINCT BrandID FROM PKBrands ORDER BY BrandID"))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        oList.Add((int)r.GetInt64(0));
                    }
                }
            }
            return oList;
        }

        public List<int> GetBrandIDs(int ConfiguratorType, int PKVersion)
        {
            List<int> oList = new List<int>();
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT BrandID FROM PKBrands WHERE ConfiguratorType = @p0 AND PKVersion = @p1 ORDER BY BrandID", ConfiguratorType, PKVersion))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        oList.Add((int)r.GetInt64(0));
                    }
                }
            }
            return oList;
        }

        public string GetBrandName(int ConfiguratorType, int PKVersion, int BrandID)
        {
            return (string)ExecuteScalar("SELECT BrandName FROM PKBrands WHERE ConfiguratorType = @p0 AND PKVersion = @p1 AND BrandID = @p2", ConfiguratorType, PKVersion, BrandID);
        }
    
        /// <summary>
        /// True when the files of the configurator's catalogue version are installed (the folder
        /// PK/&lt;configurator&gt;/&lt;version&gt; beside the program). The brands installed are not
        /// listed separately: every brand of the version comes with its folder.
        /// </summary>
        public bool PKFolderExists(Guid ConfiguratorID, int PKVersion, List<int> BrandIDs, bool RespectUserBrandAccess, out CPBrandList Brands, bool Dependency)
        {
            Brands = new CPBrandList();
            return Directory.Exists(Path.Combine(m_sRootDirectory ?? AppDomain.CurrentDomain.BaseDirectory, "PK", ConfiguratorID.ToString(), PKVersion.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The brands of the catalogues installed here, by ID with their names. A brand comes with
        /// its catalogue, so every brand listed is usable (IncludeInactive changes nothing).
        /// </summary>
        public CPBrandList GetAllBrands(bool IncludeInactive)
        {
            CPBrandList oList = new CPBrandList();
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT BrandID, MAX(BrandName) FROM PKBrands GROUP BY BrandID ORDER BY BrandID"))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        oList.Add(new CPBrand { BrandID = (int)r.GetInt64(0), DisplayName = r.IsDBNull(1) ? string.Empty : r.GetString(1) });
                    }
                }
            }
            return oList;
        }

        /// <summary>
        /// Whether a catalogue version of a configurator is on this machine: listed (valid, unless
        /// IncludeInvalid) and its files installed (the line-item list marks lines whose version is missing).
        /// </summary>
        public bool CheckForPKVersion(Guid ConfiguratorID, int PKVersion, bool IncludeInvalid, bool RespectUserBrandAccess, List<int> BrandIDs)
        {
            object o = ExecuteScalar("SELECT COUNT(*) FROM PKVersions WHERE ConfiguratorID = @p0 AND PKVersion = @p1 AND (Valid = 1 OR @p2 = 1)", ConfiguratorID, PKVersion, IncludeInvalid ? 1 : 0);
            if (o == null || Convert.ToInt32(o) == 0)
                return false;
            CPBrandList oBrands;
            return PKFolderExists(ConfiguratorID, PKVersion, BrandIDs, RespectUserBrandAccess, out oBrands, false);
        }

        /// <summary>The catalogue versions a configurator's version depends on.</summary>
        public List<PKBrandDependencies> GetPKDependencies(Guid ConfiguratorID, int PKVersion)
        {
            List<PKBrandDependencies> oList = new List<PKBrandDependencies>();
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT DependsOnPKVersion FROM PKDependencies WHERE ConfiguratorID = @p0 AND PKVersion = @p1", ConfiguratorID, PKVersion))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        oList.Add(new PKBrandDependencies((int)r.GetInt64(0)));
                    }
                }
            }
            return oList;
        }
    }
}
