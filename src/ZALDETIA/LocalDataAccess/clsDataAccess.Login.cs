using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Xml;

using ZALDETIA.CommonLibrary;

namespace ZALDETIA.LocalDataAccess
{
    /// <summary>
    /// What the login reads of the local database: the user's brands and licences and the vendors
    /// whose catalogue is installed.
    /// </summary>
    public partial class clsDataAccess
    {
        /// <summary>Days a user may keep logging in locally after the last online login.</summary>
        public int LastLoginDayLimit { get; set; }

        /// <summary>The brands the user may work with (table UsersToBrands).</summary>
        public List<int> GetUsersToBrands(Guid UserID)
        {
            List<int> lBrands = new List<int>();
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT BrandID FROM UsersToBrands WHERE UserID = @p0 ORDER BY BrandID", UserID))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        lBrands.Add(Convert.ToInt32(r[0]));
                    }
                }
            }
            return lBrands;
        }

        /// <summary>The user's licences in the context, one attribute a module (its licence ID), from table UserLicenses.</summary>
        public XmlAttributeCollection GetAllLicenseIDsForUser(Guid UserID, UserContexts UserContext)
        {
            XmlElement oLicenses = new XmlDocument().CreateElement("Licenses");
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT Module, LicenseID FROM UserLicenses WHERE UserID = @p0 AND UserContext = @p1", UserID, (int)UserContext))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        oLicenses.SetAttribute(XmlConvert.EncodeLocalName(r.GetString(0)), Convert.ToString(r[1]));
                    }
                }
            }
            return oLicenses.Attributes;
        }

        /// <summary>
        /// The active vendors of table PKVendors with their database file (from the program folder when
        /// not rooted); with InstalledOnly only those whose file is on this machine.
        /// </summary>
        public List<PKVendor> GetActivePKVendors(bool InstalledOnly)
        {
            List<PKVendor> lVendors = new List<PKVendor>();
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT PKVendorID, Name, DatabaseFile FROM PKVendors WHERE Active <> 0 ORDER BY PKVendorID"))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        PKVendor oVendor = new PKVendor { PKVendorID = Convert.ToInt32(r[0]), Name = r.GetString(1), DatabaseFile = Path.Combine(m_sRootDirectory ?? string.Empty, r.GetString(2)) };
                        if (!InstalledOnly || File.Exists(oVendor.DatabaseFile))
                        {
                            lVendors.Add(oVendor);
                        }
                    }
                }
            }
            return lVendors;
        }
    }
}
