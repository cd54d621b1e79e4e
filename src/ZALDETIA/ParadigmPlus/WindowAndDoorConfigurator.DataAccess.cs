// Missing piece of WindowAndDoorConfigurator (part 011), written from InitializeDataAccess (its caller):
// where each brand's catalogue database is, and the data access object made for each brand.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus
{
    public partial class WindowAndDoorConfigurator
    {
        // the kind of local catalogue database (the local mdb/db3 files)
        private LocalDataAccessTypes eLocalDataAccessType = LocalDataAccessTypes.MSAccess;

        // the configurator version of each brand (multi-branded PK only)
        private Dictionary<int, int> BrandConfiguratorVersions;

        /// <summary>
        /// Points a brand at its catalogue: the BrabeRen database, and the server database (remote) or the
        /// local database file of the same name in the brand's PK folder (local).
        /// </summary>
        private void SetBrandConnectionString(Brand brand, bool Remote, bool Nonversioned, string sPPDatabaseString, string BraberenConnectionString, string sActualPK)
        {
            brand.BraberenConnectionString = BraberenConnectionString;
            if (Remote)
            {
                brand.MainSqlConnectionString = sPPDatabaseString;
                brand.SqlConnectionString = sPPDatabaseString;
            }
            else
            {
                brand.LocalDatabaseLocation = sActualPK + "\\" + System.IO.Path.GetFileName(sPPDatabaseString.Replace('\\', '/'));
            }
        }

        /// <summary>How the data access of a brand is set up: its database, PK folder, images and session data.</summary>
        private BrandDataAccessInitialization GetBrandDataAccessSetup(Brand brand, bool Remote, string sActualPKLocation, string sImageFolder,
            string sRelActualPKLocation, string BraberenConnectionString, int PKVersion)
        {
            string sDatabase = Remote ? brand.SqlConnectionString : brand.LocalDatabaseLocation;
            return new BrandDataAccessInitialization
            {
                BrandID = brand.BrandID,
                WorkingPath = sDatabase,
                PPDatabaseString = sDatabase,
                Preferences = m_lPreferences,
                CPDatabaseString = BraberenConnectionString,
                PKVersion = PKVersion,
                Client = oClientInfo,
                PKDataMethod = ePKDataMethod,
                Quote = m_oQuote,
                PKPath = sActualPKLocation + "\\" + brand.BackendName,
                PKMDBPath = sRelActualPKLocation,
                ConfiguratorImagesPath = sImageFolder
            };
        }

        /// <summary>The data access of one brand, on the server database (remote) or its local database.</summary>
        private IAppDataAccess InitializeSingleDataAccess(bool Remote, Brand brand, BrandDataAccessInitialization Setup, string db_path, string spkrelpath,
            string DatabaseDirectory, string sRelImageFolder, DBSchemaVersions? SchemaVersion, BrandList Brands,
            List<BrandDataAccessInitialization> ReferenceBrandSetup, ParadigmPlusAppConfig AppConfig)
        {
            string sSecurityXML = m_oUser == null ? string.Empty : m_oUser.SecurityXML;
            if (Remote)
            {
                Data.RemoteDataAccess oRemote = new Data.RemoteDataAccess();
                oRemote.Initialize(Setup.PPDatabaseString, m_lPreferences, Setup.CPDatabaseString, sSecurityXML, moClassFactory, m_oUser, oClientInfo, ppl,
                    ePKDataMethod, AppConfig, Setup.PKVersion, m_ahPropertyBag, DateTime.Now, DateTime.Now, false, m_oQuote, Brands, brand.BrandID,
                    default(ManufacturerMeasurementTypes), default(ManufacturerMeasurementTypes), AppConfig.PKCustomSetupChargeName, m_oSKUDA, SchemaVersion,
                    null, null, null, null, DateTime.Now, ReferenceBrandSetup, null, WebContext);
                return oRemote;
            }

            Data.LocalDataAccess oLocal = new Data.LocalDataAccess();
            oLocal.WorkingPath = Setup.WorkingPath;
            oLocal.Initialize(Setup.PPDatabaseString, m_lPreferences, Setup.CPDatabaseString, sSecurityXML, moClassFactory, m_oUser, oClientInfo, ppl,
                ePKDataMethod, AppConfig, Setup.PKVersion, m_ahPropertyBag, DateTime.Now, DateTime.Now, false, m_oQuote, Brands, brand.BrandID,
                default(ManufacturerMeasurementTypes), default(ManufacturerMeasurementTypes), AppConfig.PKCustomSetupChargeName, m_oSKUDA, SchemaVersion,
                null, null, null, null, DateTime.Now, ReferenceBrandSetup, GetLocalDBPassword(Setup.PPDatabaseString), null, WebContext);
            oLocal.DebugMode = bDebug;
            oLocal.OperatingPath = spkpath;
            oLocal.AppDomainPrivatePath = sprivatepath;
            oLocal.PKDataCache = m_oPKDataCache;
            oLocal.AppPath = db_path;
            oLocal.AppMDBPath = DatabaseDirectory;
            oLocal.AppImagesPath = sRelImageFolder;
            oLocal.ConfiguratorPath = spkrelpath;
            oLocal.PKPath = Setup.PKPath;
            oLocal.PKMDBPath = Setup.PKMDBPath;
            oLocal.ConfiguratorImagesPath = Setup.ConfiguratorImagesPath;
            oLocal.DLLList = m_alPKDLLList;
            return oLocal;
        }

        /// <summary>The stock units of the client are on the server database.</summary>
        private void InitializeSKUDataAccess(string DatabaseDirectory, ParadigmPlusAppConfig appConfig)
        {
            ZALDETIA.StockUnitDataAccess.SKURemoteDataAccessSQL oSKUDA = new ZALDETIA.StockUnitDataAccess.SKURemoteDataAccessSQL();
            oSKUDA.Initialize(appConfig.SqlSeverConnectionString);
            m_oSKUDA = oSKUDA;
        }
    }
}
