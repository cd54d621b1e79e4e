/*
 * Builds the data access layer for the window and door configurator, one IAppDataAccess per brand
 * to be loaded. InitializeDataAccess first decides whether PK versions are tracked per brand or as
 * one version. It then works out the PK, database and image folders, including the terminal-server
 * and backup-mode variants, and reads the brand list and schema version from the main remote SQL
 * Server or local Access/SQLite database. Brands that cannot load are filtered out with a reason
 * recorded, per-brand connection strings are set, and on the first call the brand list, light
 * clones and class factory are stored before the data access objects are wrapped in a
 * MultiBrandDataAccess. The helpers below read brand lists, load per-brand PK DLL lists through a
 * locked cache keyed by brand and version, and work out local database passwords.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Data;

using ZALDETIA.CommonLibrary.ABTesting;
using ZALDETIA.User;
using ZALDETIA.CommonLibrary;
using CommonLibrary = ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.Constants;
using ZALDETIA.CommonLibrary.Security;
using ZALDETIA.CommonLibrary.TerminalServer;
using SharedDatabasesForTerminalServices = ZALDETIA.ParadigmPlus.ParadigmPlusAppConfigSettings.SharedDatabasesForTerminalServicesOptions;
using StockUnitDataAccess = ZALDETIA.StockUnitDataAccess;
using ZALDETIA.ParadigmPlus.I18N;

#endregion

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// This class has all classes and functionality needed to 
    /// deal with configuration of Windows and Doors
    /// </summary>
    public partial class WindowAndDoorConfigurator : MarshalByRefObject, 
        ZALDETIA.CommonLibrary.ABTesting.IABTestConsumer, 
        IABTestConsumerInAppDomain, 
        IConfigurator,
        ZALDETIA.WindowAndDoorConfiguratorInterface.IWindowAndDoorConfigurator,
        IConfiguratorNoDomain
    {
        #region Private Functions

        /// <summary>
        /// Returns the data access for SpecificBrandID when one is given, otherwise for
        /// m_iCurrentBrandID. The first call (AlreadyInitialized false) also sets m_lBrands,
        /// appConfig.Brands, moClassFactory and m_dctDataAccess. Later calls rely on those fields
        /// and only build data access for the named brand. RemoteParam chooses SQL Server over a
        /// local database file, and Nonversioned keeps the unversioned remote connection string.
        /// </summary>
        private ParadigmPlus.Data.IAppDataAccess InitializeDataAccess(bool RemoteParam, bool Nonversioned, bool AlreadyInitialized, int? SpecificBrandID, ParadigmPlusAppConfig appConfig)
        {
            // A brand ID must be passed exactly when the configurator is already initialized; any
            // other combination throws ArgumentException.
            if (SpecificBrandID.HasValue && !AlreadyInitialized) throw new System.ArgumentException();
            if (!SpecificBrandID.HasValue & AlreadyInitialized) throw new System.ArgumentException();
            bool bMultiBrandedPK;
            // Picks the PK mode. A negative pkversionnum (test harness) is single-version. A
            // populated m_brandPKversions gives each brand its own version. A non-empty
            // m_alPKDLLList is single-version. With none of these, no PK is known and the call
            // throws.
            if (pkversionnum < 0)
            {
                bMultiBrandedPK = false;
            }
            else if (m_brandPKversions != null)
            {
                bMultiBrandedPK = true;
            }
            else if ((m_alPKDLLList != null) && (m_alPKDLLList.Count != 0))
            {
                bMultiBrandedPK = false;
            }
            else
            {
                throw new MissingPKException(Strings.NoVersionsError);
            }
            // In multi-branded mode the main brand needs its own version, because the main
            // database string and the PK folder names built below are derived from it.
            if (bMultiBrandedPK && !m_brandPKversions.ContainsKey(AppDataAccessCommon.MainBrandID)) 
                throw new MissingPKException(Strings.NoMainPKVersionError);
            // Clearing these leaves only pkversionnum to name PK folders;
            // PopulateBrandVersionInformation then does nothing because m_brandPKversions is null.
            if (!bMultiBrandedPK) 
            { m_brandPKversions = null; BrandConfiguratorVersions = null; }

            int di = 0;

            bool RemoteDebug = false;

            // Branded database files exist in a PK[pkversionnum] subfolder.
            // Unlike the PK DLL's, we store the data files in inside of the PP2 folder rather than the PK folder, 
            // because they are essentially data files whereas the DLL's are executables that are used by the
            // front end as well.  Furthermore, the windows image files go in the Images PP2 subfolder.

            // The database directory is normally the same as the spkpath.
            // In debug mode (in config.exe), it is hard-coded to a safe value.
            bool terminalServicesSessionActive = !RemoteDebug
                && appConfig.UseSharedAppFolderForTerminalServices
                && TerminalServer.IsTerminalSession();
            // Both strings are lowered before the replace, so the match ignores case and the
            // result is all lower case. For example, spkpath "C:\App\Configurators\PP\PP1" with
            // sprivatepath "C:\App" gives "\configurators\pp\pp1".
            string spkrelpath = spkpath.ToLower()
                .Replace(sprivatepath.ToLower(), ""); 
            m_ConfigAppObject.AppPath = spkrelpath;
            string DatabaseDirectory = spkrelpath;

            // In a terminal session with the shared app folder option on, databases are read from
            // the configured per-server directory instead of the relative app path.
            if (terminalServicesSessionActive) 
                DatabaseDirectory = appConfig.TerminalServerDatabaseDirectory;

            if (di != 0) DatabaseDirectory = GeneralConstants.DEBUGProjectsDirectory + "ZALDETIA\\asikernel\\database";

            string PKLocation;

            // Get PK Location folder path
            if (RemoteDebug)
            {
                PKLocation = "C:\\test";
            }
            else if (IsBackupMode)
            {
                // In backup mode the PK is taken from the live configurator folder. The
                // lower-cased backup path segment is swapped for the normal one and "\PK" is
                // appended.
                PKLocation = spkpath.ToLower().Replace(@"\backup\configurators\pp\pp1",
                    @"\Configurators\PP\PP1") + @"\PK";
            }
            else
            {
                PKLocation = spkpath + @"\PK";
            }
            // In single-version mode the version is glued straight onto the folder name, so
            // "...\PK" with version 12 becomes "...\PK12". In multi-branded mode PKLocation stays
            // bare, and each brand's own version is appended wherever a brand folder is built.
            if (!RemoteDebug && !bMultiBrandedPK)
                PKLocation += pkversionnum.ToString(); 

            // sPKLocation is where PK databases are read from. PKLocation is used for brand folder
            // checks, DLL list files and the class factory. The two differ only in a terminal
            // session that does not use the shared PK database.
            string sPKLocation = PKLocation;
            if (terminalServicesSessionActive)
            {
                // The shared PK database is used only when its flag is set, pkversionnum is
                // positive, and pkversionnum is at least the configured minimum; otherwise the
                // per-server copy under TerminalServerDatabaseDirectory is used.
                bool usingSharedPKDatabase =
                    appConfig.SharedDatabasesForTerminalServices.HasFlag(SharedDatabasesForTerminalServices.PKDatabase)
                    && appConfig.TerminalServicesSharedPKDatabaseMinimumPKVersion <= pkversionnum
                    && pkversionnum > 0;
                // The per-server PK path is built from the terminal server directory plus the
                // relative app path. The version suffix follows the same single-version rule as
                // PKLocation.
                if (!usingSharedPKDatabase)
                    sPKLocation = appConfig.TerminalServerDatabaseDirectory + @"\" + spkrelpath + @"\PK";
                if (!usingSharedPKDatabase && !bMultiBrandedPK) 
                    sPKLocation += pkversionnum.ToString();
                // For a test harness, PKLocation follows the per-session path as well, so the
                // brand folder checks below look where the test PK databases are.
                if (pkversionnum < 0 && !RemoteDebug)
                {
                    // If this is a test harness, the PK db is located in the PK directory.
                    PKLocation = sPKLocation;
                }
            }

            // Get images folder path
            string sImageFolder;
            // The images folder is a sibling of the configurator folder: for spkpath "C:\App\PP1"
            // the text before the last backslash gives "C:\App\Images". Backup mode first strips
            // the lower-case word "backup" from the path. A path with no backslash makes Substring
            // throw ArgumentOutOfRangeException.
            if (RemoteDebug)
                sImageFolder = "C:\\test\\Images";
            else if (IsBackupMode)
                sImageFolder = spkpath.Replace("backup", "").
                    Substring(0, spkpath.Replace("backup", "").LastIndexOf("\\"))
                    + @"\Images";
            else
                sImageFolder = spkpath.Substring(0, spkpath.LastIndexOf("\\")) + @"\Images";
            // This relative form is the one passed to InitializeSingleDataAccess, while
            // sImageFolder goes to GetBrandDataAccessSetup.
            string sRelImageFolder = spkrelpath + @"\Images";

            if (di != 0)
                sRelImageFolder = GeneralConstants.DEBUGProjectsDirectory + @"Zaldetia\Braberen\Images\";

            string db_path;
            if (RemoteDebug)
                db_path = "C:\\test";
            else
                db_path = DatabaseDirectory;

            string sPPDatabaseString = string.Empty, BraberenConnectionString = string.Empty;
            // The main brand is looked up from the database name inside the SQL Server connection
            // string. This object is inserted at index 0 of the brand list after filtering, so it
            // never goes through the filters or SetBrandConnectionString.
            CommonLibrary.Brands.Brand oMainBrand = CommonLibrary.Brands.BrandsHelper.GetDefaultBrand(CommonLibrary.SQLHelper.GetConnectionStringField(appConfig.SqlSeverConnectionString, "database"));
            CommonLibrary.DataProviderType? eLocalDatabaseType = null;

            // Determine list of brands based on whether we are remote or not.
            CommonLibrary.Brands.BrandList dctBrands;
            ParadigmPlus.DBSchemaVersions eMainBrandedPPDatabaseSchemaVersion;

            // Brand ID to message for every brand removed below. The check near the end uses it to
            // explain why the configured brand cannot be loaded.
            Dictionary<int, string> lUnloadableBrands = new Dictionary<int,string>();
            // Only non-top-level brands that survive filtering are counted. That is the same set
            // that gets an entry in lBrandDataAccessSetup, so the count is that list's capacity.
            int iA = 0;// number of active/eligible brands 

            if (RemoteParam)
            {
                // For remote access both connection strings come straight from appConfig and are
                // also stored on the main brand.
                BraberenConnectionString = appConfig.BraberenConnectionString;
                sPPDatabaseString = appConfig.SqlSeverConnectionString;
                oMainBrand.BraberenConnectionString = appConfig.BraberenConnectionString;
                oMainBrand.MainSqlConnectionString = appConfig.SqlSeverConnectionString;
                // When versioned, the main brand's version comes from m_brandPKversions in
                // multi-branded mode; otherwise it is looked up for this configurator type and
                // pkversionnum. A lookup result of -1 falls back to pkversionnum.
                if (!Nonversioned)
                {
                    if (pkversionnum >= 0)
                    {
                        // Need version number that should be used for main brand -- if NULL use version of PK passed in
                        int brand_one_pkversion = bMultiBrandedPK ? m_brandPKversions[AppDataAccessCommon.MainBrandID] :
                            CommonLibrary.Brands.BrandsHelper.GetBrandPKVersion((int)ConfiguratorTypes.WindowAndDoor, pkversionnum,
                            oMainBrand.BrandID, oMainBrand.BraberenConnectionString);
                        if (brand_one_pkversion == -1) brand_one_pkversion = pkversionnum;
                        sPPDatabaseString = CommonLibrary.Brands.Brand.CreateVersionedParadigmPlusConnectionStringFromUnversionedParadigmPlusConnectionString(
                            sPPDatabaseString, brand_one_pkversion);
                    }
                    else if (pkversionnum < -1)
                    {
                        // Get the "latest" hotfix database name to use as the supporting sql database for Test Harness
                        string sHotfixDatabaseName = CommonLibrary.Brands.BrandsHelper.GetLatestHotFixDatabase((int)ConfiguratorTypes.WindowAndDoor,
                            oMainBrand.BraberenConnectionString);
                        if (string.IsNullOrEmpty(sHotfixDatabaseName))
                        {
                            throw new ApplicationException(Strings.UnableToReadTheHotfixDatabaseNamesFromTheBrabeRenOrFENMERODatabase);
                        }
                        // We need to convert the connection string of the paradigmplus database to the sql database
                        sPPDatabaseString = CommonLibrary.Brands.BrandsHelper.GetSqlConnectionFromParadigmConnection(
                            sPPDatabaseString, sHotfixDatabaseName);
                    }
                }
                // The main brand's SQL string ends up as whichever form was chosen above:
                // versioned, hotfix, or unversioned.
                oMainBrand.SqlConnectionString = sPPDatabaseString;
            }
            else // Local database
            {
                // Only the MSAccess setting is accepted. CodeBase and any other value throw before
                // the brand list is read.
                switch (eLocalDataAccessType)
                {
                    case LocalDataAccessTypes.MSAccess:

                        // An .sdf file is preferred when present; otherwise the .mdb path is used
                        // without checking that it exists.
                        if (File.Exists(DatabaseDirectory + "\\braberen.sdf"))
                        {
                            BraberenConnectionString = DatabaseDirectory + "\\braberen.sdf";
                        }
                        else
                        {
                            BraberenConnectionString = DatabaseDirectory + "\\braberen.mdb";
                        }
                        
                        // In multi-branded mode the main brand's version is appended to the
                        // folder, so "...\PK" with version 7 is probed as "...\PK7".
                        string sActualPKLocation = sPKLocation;
                        if (bMultiBrandedPK)
                        {
                            sActualPKLocation += m_brandPKversions[AppDataAccessCommon.MainBrandID].ToString();
                        }
                        // The probed file type sets both the database file name and the provider
                        // that GetBrandsFromLocalDatabase will open. If no known file is found it
                        // throws, using the test-database message when pkversionnum is negative.
                        var PKDatabaseType = CommonLibrary.Brands.BrandsHelper.Exists_PPlusDBFile(sActualPKLocation);
                        if (PKDatabaseType == CommonLibrary.Brands.BrandDatabaseType.MSAccessDB)
                        {
                            sPPDatabaseString = sActualPKLocation + "\\paradigmplus.mdb";
                            eLocalDatabaseType = CommonLibrary.DataProviderType.OleDb;
                        }
                        else if (PKDatabaseType == CommonLibrary.Brands.BrandDatabaseType.SQLiteDB)
                        {
                            sPPDatabaseString = sActualPKLocation + "\\paradigmplus.db3";
                            eLocalDatabaseType = CommonLibrary.DataProviderType.SQLite;
                        }
                        else
                        {
                            throw new MissingTestHarnessLocalDBException(string.Format(this.pkversionnum < 0 ? Strings.ErrorForMissingLocalTestDatabase : Strings.ErrorForMissingLocalDatabase, sActualPKLocation));
                        }

                        oMainBrand.LocalDatabaseLocation = sPPDatabaseString;
                        break;

                    case LocalDataAccessTypes.CodeBase:
                        throw new NotSupportedException(Strings.TheCodeBaseDataAccessTypeIsNoLongerSupported);

                    default:
                        throw new Exception(Strings.UnknownLocalDatabaseType);
                }
            }
            // The brand list and the main database schema version come from the same database
            // chosen above. The schema version is handed only to the main brand's data access
            // later.
            if (RemoteParam)
            {
                dctBrands = GetBrandsFromRemoteDatabase(sPPDatabaseString, out eMainBrandedPPDatabaseSchemaVersion);
            }
            else
            {
                dctBrands = GetBrandsFromLocalDatabase(sPPDatabaseString, eLocalDatabaseType, out eMainBrandedPPDatabaseSchemaVersion);
            }
            dctBrands.BraberenConnectionString = appConfig.BraberenConnectionString;

            // When we override these brand connection strings in SetBrandConnectionString() the data access object and the brand objects
            // out on the interface will share this pointer, therefore any changes to the connection string properties of each brand that 
            // are set in SetBrandConnectionString() will be reflected in every object referencing the brand, which is not what we want.
            // We want a specific behavior where something done in one place is
            // NOT reflected elsewhere, so light cloning of the brands is in order.
            //  Light cloning accomplishes the behavior we want as long as we don't copy the connection strings...
            
            // removes inactive/undisplayable brands or brands whose database resources are missing
            for (int ibr = dctBrands.Count - 1; ibr >= 0; ibr--) 
            {
                // The loop runs backward so RemoveAt does not shift brands that are still to be
                // visited. Checks run in order and the first failure removes the brand with one
                // message: no PK version in multi-branded mode, then a missing brand folder, then
                // security or status for top-level brands, then status for the rest.
                CommonLibrary.Brands.Brand brand = dctBrands[ibr];
                
                if (bMultiBrandedPK && !m_brandPKversions.ContainsKey(brand.BrandID))
                {
                    dctBrands.RemoveAt(ibr);
                    lUnloadableBrands.Add(brand.BrandID, String.Format(Strings.BrandIsNotAccessible, brand.DisplayName));
                }
                else if (!System.IO.Directory.Exists(PKLocation +
                    (bMultiBrandedPK ? m_brandPKversions[brand.BrandID].ToString() : "")
                    + "\\" + brand.BackendName))
                {
                    // The brand folder is PKLocation, plus the brand's version in multi-branded
                    // mode, plus "\" and BackendName. For example "C:\App\PK" with version 7 and
                    // BackendName "B1" must exist as "C:\App\PK7\B1".
                    dctBrands.RemoveAt(ibr);
                    if (pkversionnum < 0)
                    {
                        lUnloadableBrands.Add(brand.BrandID, String.Format(Strings.BrandIsNotInTestPK, brand.DisplayName));
                    }
                    else
                    {
                        lUnloadableBrands.Add(brand.BrandID, String.Format(Strings.MissingRequiredPKFolderForBrand, brand.DisplayName,
                                PKLocation + (bMultiBrandedPK ? m_brandPKversions[brand.BrandID].ToString() : "") + "\\" + brand.BackendName));
                    }
                }
                // makes sure this top-level brand isn't inactive or inaccessible (client website)
                else if (brand.IsTopLevel) 
                {
                    // The current brand is kept even if it is inactive or blocked. A null
                    // m_lBrandIdsAllowed allows every brand.
                    if (brand.BrandID != m_iCurrentBrandID)
                    {
                        bool bIsBrandAllowed = m_lBrandIdsAllowed == null || m_lBrandIdsAllowed.Contains(brand.BrandID);
                        if (!bIsBrandAllowed || brand.Status != CommonLibrary.Brands.BrandStatus.Active)
                        {
                            dctBrands.RemoveAt(ibr);
                            if (!bIsBrandAllowed)
                            {
                                lUnloadableBrands.Add(brand.BrandID, 
                                    String.Format(Strings.BrandBlockedBySecurity, brand.DisplayName));
                            }
                            else
                            {
                                lUnloadableBrands.Add(brand.BrandID,
                                   String.Format(Strings.BrandIsInactive, brand.DisplayName));
                            }
                        }
                    }
                }
                // makes sure a non root level brand (one with parent or defines nomenclature) isn't inactive (client website)
                else if (brand.Status != CommonLibrary.Brands.BrandStatus.Active)
                {
                    dctBrands.RemoveAt(ibr);
                    lUnloadableBrands.Add(brand.BrandID,
                       String.Format(Strings.BrandIsInactive, brand.DisplayName));
                }
                else
                {
                    // Top-level brands that pass are kept without being counted; see iA above.
                    iA++;
                }
            }

            // Per-brand connection strings are set only on the filtered brands. The main brand is
            // inserted afterwards, so it keeps the strings assigned above. In multi-branded mode
            // each brand's version is appended to sPKLocation.
            foreach (CommonLibrary.Brands.Brand brand in dctBrands)
            {
                string sActualPK = sPKLocation
                    + (bMultiBrandedPK ? m_brandPKversions[brand.BrandID].ToString() : "");

                SetBrandConnectionString(brand, RemoteParam, Nonversioned, sPPDatabaseString,
                    BraberenConnectionString, sActualPK);
            }
            
            // at end of brands enumeration - insert main/branded database brand...
            dctBrands.Insert(0, oMainBrand);

            // Only the first initialization stores the brand list, publishes
            // connection-string-free clones to appConfig, and creates and initializes the class
            // factory.
            if (!AlreadyInitialized)
            {
                this.m_lBrands = dctBrands;
                CommonLibrary.Brands.BrandList oLightBrands = new CommonLibrary.Brands.BrandList(dctBrands.Count);

                ////////////////////////////// App DOMAIN TASK (6.7.2.e)
                // this part of the config app object must not pass to the app-domain
                foreach (Brand oBrand in dctBrands)
                {
                    Brand oLightBrand = oBrand.Clone();
                    oLightBrand.ClearConnectionStrings();
                    oLightBrands.Add(oLightBrand);
                }
                appConfig.Brands = oLightBrands; // this is used for the product tree code
                ////////////////////////////// END TASK

                moClassFactory = new ASIVSAClassFactory();

                // Call PopulateBrandVersionInformation here where PKLocation is a pristine value of the PKLocation variable
                if (bMultiBrandedPK)
                    PopulateBrandVersionInformation(PKLocation);

                {
                    // PopulateBrandVersionInformation has already added each brand's DLL list to
                    // m_alPKDLLList before it is passed to Initialize here. In multi-branded mode
                    // the factory folder gets pkversionnum appended ("C:\App\PK" with 12 gives
                    // "C:\App\PK12"); in single mode PKLocation already carries the version.
                    string sActualPKLocation = bMultiBrandedPK ? PKLocation + pkversionnum : PKLocation;
                    moClassFactory.Initialize(
                        bDebug,
                        null,
                        sActualPKLocation,
                        appConfig.CompanyNamespace,
                        spkpath,
                        m_alPKDLLList,
                        (int)m_eCompiledPKDLLTypes,
                        m_oPKDataCache,
                        this.m_lBrands,
                        this.pkversionnum,
                        RemoteParam,
                        RemoteDebug,
                        sprivatepath,
                        appConfig.NGENCompliantPKLoading,
                        RemoveConfiguratorDirectoryFromPrivateBinPaths,
                        appConfig.LogPKCacheUsage,
                        this.IsBackupMode);
                }
            }

            //Create and Initialize the SKU DataAccess
            if (!m_NoClientStockUnits
                && m_oSKUDA == null
                && m_oUser != null
                && oClientInfo != null
                && oClientInfo.ClientID != System.Guid.Empty)
            {
                // The SKU data access is created at most once (m_oSKUDA still null), and only when
                // stock units are enabled, a user is set and client info has a non-empty client
                // ID.
                InitializeSKUDataAccess(DatabaseDirectory, appConfig);
            }

            // this list contains the additional brands that need data access initialization that isn't common across all brands...
            List<ParadigmPlus.Data.BrandDataAccessInitialization> lBrandDataAccessSetup = null;
            // Setups for all kept non-top-level brands are built whether or not those brands are
            // loaded. The whole list goes to every InitializeSingleDataAccess call below. It stays
            // null when iA is 0.
            if (iA != 0)
            {
                // Build our brand initializations without actually constructing the brand data access
                lBrandDataAccessSetup = new List<ParadigmPlus.Data.BrandDataAccessInitialization>(iA);
                foreach (CommonLibrary.Brands.Brand brand in dctBrands)
                {
                    if (!brand.IsTopLevel)
                    {
                        string sActualPKLocation, sRelActualPKLocation;
                        int brand_pk_version = pkversionnum;
                        if (bMultiBrandedPK)
                        {
                            brand_pk_version = m_brandPKversions[brand.BrandID];
                            sActualPKLocation = PKLocation + brand_pk_version;
                            sRelActualPKLocation = sPKLocation + brand_pk_version;
                        }
                        else
                        {
                            sActualPKLocation = PKLocation;
                            sRelActualPKLocation = sPKLocation;
                        }

                        ParadigmPlus.Data.BrandDataAccessInitialization brandDataAccessInitialization =
                            GetBrandDataAccessSetup(brand, RemoteParam, sActualPKLocation, sImageFolder, sRelActualPKLocation, BraberenConnectionString, brand_pk_version);

                        lBrandDataAccessSetup.Add(brandDataAccessInitialization);
                    }
                }
            }

            List<int> brandIdsToLoad = new List<int>();
            List<int> brandIdsToLoadInAnyCase = new List<int>();
            int configuratorBrandId;

            // brandIdsToLoad decides which data access objects are built. brandIdsToLoadInAnyCase
            // goes to MultiBrandDataAccess with it. A specific brand loads only itself; the
            // all-brands case loads every top-level brand.
            if (SpecificBrandID.HasValue)
            {
                brandIdsToLoad.Add(SpecificBrandID.Value);
                configuratorBrandId = SpecificBrandID.Value;
                brandIdsToLoadInAnyCase.Add(SpecificBrandID.Value);
            }
            else if ((this.m_iCurrentBrandID == -1 && appConfig.LoadAllBrandsIntoProductTree)
                || (RunningCacheGeneration || AllowChangeBrandOnEdit))
            {
                // Load all top-level brands - This brand (the non-defining one) will cause all divisions to be loaded.
                foreach (CommonLibrary.Brands.Brand brand in dctBrands)
                    if (brand.IsTopLevel)
                        brandIdsToLoad.Add(brand.BrandID);
                brandIdsToLoadInAnyCase.AddRange(brandIdsToLoad);
                // When all top-level brands are loaded with no current brand set (-1), brand 0
                // becomes the one that must exist.
                configuratorBrandId = (this.m_iCurrentBrandID >= 0) ? this.m_iCurrentBrandID : 0;
            }
            else
            {
                // Load only the default division (the main branding brand), or the brand that 
                // specified in the constructor or in the Set() call.
                if (this.m_iCurrentBrandID == -1) this.m_iCurrentBrandID = 0;
                // The current brand, with -1 turned into 0, is always loaded. Other top-level
                // brands that define nomenclature are added to brandIdsToLoad but not to
                // brandIdsToLoadInAnyCase.
                brandIdsToLoad.Add(this.m_iCurrentBrandID);
                configuratorBrandId = this.m_iCurrentBrandID;
                brandIdsToLoadInAnyCase.Add(this.m_iCurrentBrandID);

                // Top-level divisions too -
                foreach (CommonLibrary.Brands.Brand brand in dctBrands)
                    if (brand.DefinesNomenclature && brand.IsTopLevel && brand.BrandID != this.m_iCurrentBrandID)
                        brandIdsToLoad.Add(brand.BrandID);
            }
            // The required brand must have survived filtering and be in the load set. The thrown
            // message is the recorded removal reason when there is one; otherwise the wording
            // depends on whether a specific brand was requested.
            if (configuratorBrandId >= 0
                && (dctBrands.Find(configuratorBrandId) == null || !brandIdsToLoad.Contains(configuratorBrandId)))
            {
                string sBrandMessage;
                if (lUnloadableBrands.TryGetValue(configuratorBrandId, out sBrandMessage))
                {
                    throw new ApplicationException(sBrandMessage);
                }
                else
                {
                    if (!SpecificBrandID.HasValue)
                        throw new ApplicationException(String.Format(Strings.TheBrandedPKDatabaseForThisConfigurationNoLongerExistsBrandIDIs0, configuratorBrandId.ToString()));
                    else
                        throw new ApplicationException(String.Format(Strings.TheBrandedPKDatabaseSpecifiedForThisOperationNoLongerExistsBrandIDIs0, configuratorBrandId.ToString()));
                }
            }

            // Build our eventual data access objects, but then use them all to construct the dispatcher
            // afterwards. This avoids problems where data access objects use the current config object,
            // but the dispatcher object would then have been constructed.
            Dictionary<int, ParadigmPlus.Data.IAppDataAccess> dctDataAccess =
                new Dictionary<int, Data.IAppDataAccess>(dctBrands.Count);
            // Each brand to be loaded gets its own setup and data access, built with that brand's
            // PK version and folders. The A/B test framework is then initialized on that data
            // access.
            foreach (CommonLibrary.Brands.Brand brand in dctBrands)
            {
                // use the new BraberenConnectionString and SqlConnectionString for the brands...
                if (brandIdsToLoad.Contains(brand.BrandID))
                {
                    DBSchemaVersions? eDBSchemaVersion = null;
                    // Only the main brand gets the schema version read with the brand list; other
                    // brands pass null.
                    if (brand.BrandID == AppDataAccessCommon.MainBrandID)
                        eDBSchemaVersion = eMainBrandedPPDatabaseSchemaVersion;

                    string sActualPKLocation, sRelActualPKLocation;
                    int brand_pk_version = pkversionnum;
                    if (bMultiBrandedPK)
                    {
                        brand_pk_version = m_brandPKversions[brand.BrandID];
                        sActualPKLocation = PKLocation + brand_pk_version;
                        sRelActualPKLocation = sPKLocation + brand_pk_version;
                    }
                    else
                    {
                        sActualPKLocation = PKLocation;
                        sRelActualPKLocation = sPKLocation;
                    }

                    // The passed appConfig goes to one brand only: the already loaded brand on
                    // later calls, or the required brand on the first call. Every other brand gets
                    // a new ParadigmPlusAppConfig built from it.
                    ParadigmPlusAppConfig brandspecificAppConfig = null;
                    if (AlreadyInitialized)
                    {
                        brandspecificAppConfig = appConfig.LoadedBrandID == brand.BrandID ? appConfig : new ParadigmPlusAppConfig(appConfig);
                    }
                    else
                    {
                        brandspecificAppConfig = configuratorBrandId == brand.BrandID ? appConfig : new ParadigmPlusAppConfig(appConfig);
                    }

                    Data.BrandDataAccessInitialization brandDataAccessInitialization =
                        GetBrandDataAccessSetup(brand, RemoteParam, sActualPKLocation, sImageFolder, sRelActualPKLocation, BraberenConnectionString, brand_pk_version);

                    Data.IAppDataAccess IDA = InitializeSingleDataAccess(RemoteParam, brand,
                        brandDataAccessInitialization, db_path, spkrelpath, DatabaseDirectory, sRelImageFolder, eDBSchemaVersion,
                        dctBrands, lBrandDataAccessSetup, brandspecificAppConfig);

                    InitializeABTestFramework(IDA);

                    if (brandIdsToLoad.Contains(brand.BrandID))
                    {
                        dctDataAccess.Add(brand.BrandID, IDA);
                    }
                }
            }

            if (!AlreadyInitialized)
            {
                // On the first call the wrapper holds every brand built above. Because of the
                // check above, the current brand's key is present when it is zero or more, so
                // LoadBrandConfigurationFile runs for it.
                this.m_dctDataAccess = new BusinessLogic.MultiBrandDataAccess(dctDataAccess, brandIdsToLoadInAnyCase);

                if (this.m_iCurrentBrandID >= 0)
                {
                    dctDataAccess[this.m_iCurrentBrandID].LoadBrandConfigurationFile();
                }
                // A current brand of -1 is left only by the all-brands branch and is set to 0
                // here.
                if (this.m_iCurrentBrandID == -1) this.m_iCurrentBrandID = 0;
            }

            // Both keys are guaranteed present by the existence check above, since the returned
            // brand is always the required configuratorBrandId.
            if (!SpecificBrandID.HasValue) return dctDataAccess[this.m_iCurrentBrandID];
            else return dctDataAccess[SpecificBrandID.Value];    
        }

        /// <summary>
        /// Opens a SqlConnection, reads the schema version, then reads brands of every status for
        /// that schema. The finally block closes the connection even if either read throws; a
        /// failure in Open propagates before the try.
        /// </summary>
        private CommonLibrary.Brands.BrandList GetBrandsFromRemoteDatabase(string sPPDatabaseString, out ParadigmPlus.DBSchemaVersions eMainPPDatabaseSchemaVersion)
        {
            SqlConnection oConn = new SqlConnection(sPPDatabaseString);
            oConn.Open();
            try
            {
                ParadigmPlus.Data.RemoteDataAccess remoteDataAccess = new ParadigmPlus.Data.RemoteDataAccess();
                eMainPPDatabaseSchemaVersion = remoteDataAccess.GetDBSchema(oConn);
                return CommonLibrary.Brands.BrandsHelper.GetBrands(oConn, CommonLibrary.Brands.BrandStatus.All,
                    eMainPPDatabaseSchemaVersion, false);
            }
            finally
            {
                oConn.Close();
            }
        }

        /// <summary>
        /// The provider follows the type chosen during local path resolution. SQLite connections
        /// get the password from PKInfo.dat next to the database, while OleDb uses a built
        /// connection string. A null type throws with the path in the message, and the finally
        /// block closes and disposes the connection.
        /// </summary>
        private CommonLibrary.Brands.BrandList GetBrandsFromLocalDatabase(string sPPDatabaseString, CommonLibrary.DataProviderType? eLocalDatabaseType, out ParadigmPlus.DBSchemaVersions eMainPPDatabaseSchemaVersion)
        {
            IDbConnection iConn;
            if (eLocalDatabaseType.HasValue)
            {
                if (eLocalDatabaseType.Value == CommonLibrary.DataProviderType.SQLite)
                {
                    iConn = new SQLiteConnection(CommonLibrary.Brands.BrandsHelper.GetSQLiteConnectionFromDatabaseLocation(sPPDatabaseString, GetLocalDBPasswordForSQLLite(sPPDatabaseString)), true);
                }
                else
                {
                    iConn = new OleDbConnection(CommonLibrary.Brands.BrandsHelper.GetOledbConnectionFromDatabaseLocation(sPPDatabaseString));
                }
                iConn.Open();
                try
                {
                    eMainPPDatabaseSchemaVersion = ZALDETIA.ParadigmPlus.Data.LocalDataAccess.GetDBSchemaStatic(iConn);
                    return CommonLibrary.Brands.BrandsHelper.GetBrands(iConn, CommonLibrary.Brands.BrandStatus.All,
                        eMainPPDatabaseSchemaVersion, false);
                }
                finally
                {
                    iConn.Close();
                    iConn.Dispose();
                }            
            }
            else
            {
                throw new Exception(String.Format(Strings.UnableToDetermineLocalDatabaseTypeFor0, sPPDatabaseString));
            }
        }

        /// <summary>
        /// Runs only in multi-branded mode and after m_lBrands is set. It adds a DLL list for each
        /// brand that has none yet, so repeated calls do not add duplicates. The lookup in
        /// m_brandPKversions succeeds because filtering removed every brand without a version.
        /// </summary>
        private void PopulateBrandVersionInformation(string PKLocation)
        {
            if (this.m_brandPKversions != null)
            {
                if (m_alPKDLLList == null)
                {
                    m_alPKDLLList = new CommonLibrary.PKDLLInfoByVersionList();
                }
                // Loop through all the brands looking at information in the PKDLLList.dat file for each.
                foreach (var oB in m_lBrands)
                {
                    if (m_alPKDLLList.FirstOrDefault(item => item.BrandID == oB.BrandID) == null)
                    {
                        m_alPKDLLList.AddBrand(GetPKDLLInfo(oB, m_brandPKversions[oB.BrandID], PKLocation));
                    }
                }
            }
        }

        /// <summary>
        /// Takes the cached list for this brand and version when present; otherwise it reads the
        /// serialized file. For PKLocation "C:\App\PK", version 7, BackendName "B1" and brand 3 the
        /// file is "C:\App\PK7\B1\PK_DLLList_3.dat"; with an empty BackendName it is
        /// "C:\App\PK7\PK_DLLList_3.dat". A missing file yields an empty list that is not cached,
        /// so the next call checks the file again.
        /// </summary>
        private ZALDETIA.CommonLibrary.PKDLLInfoByVersionList GetPKDLLInfo(CommonLibrary.Brands.Brand br, int version,
            string PKLocation)
        {
            var alPKDLLInfo = this.GetCachedPKDLLInfo(br.BrandID, version);
            if (alPKDLLInfo == null)
            {
                // Dealing with branding at the PK folder level now...
                alPKDLLInfo = new CommonLibrary.PKDLLInfoByVersionList();
                System.IO.FileInfo fi = new System.IO.FileInfo(PKLocation
                    + version
                    + (String.IsNullOrEmpty(br.BackendName) ? String.Empty : ("\\" + br.BackendName))
                    + @"\PK_DLLList_" + br.BrandID + ".dat");
                if (fi.Exists)
                {
                    var data = System.IO.File.ReadAllBytes(fi.FullName);
                    alPKDLLInfo.LoadBinarySerialization(data);
                    this.AddToCachedDLLInfo(br.BrandID, version, alPKDLLInfo);
                }
            }
            return alPKDLLInfo;
        }

        /// <summary>
        /// Entries are keyed as brand ID, a pipe, and version, so brand 3 at version 7 is "3|7". A
        /// stored null counts as missing. The same lock as AddToCachedDLLInfo guards every access.
        /// </summary>
        private CommonLibrary.PKDLLInfoByVersionList GetCachedPKDLLInfo(int brandID, int pKVersion)
        {
            lock (m_oLockObject)
            {
                if (m_alDataCachedByBrandAndPKVersion.ContainsKey(brandID.ToString() + "|" + pKVersion.ToString())
                    && m_alDataCachedByBrandAndPKVersion[brandID.ToString() + "|" + pKVersion.ToString()] != null)
                {
                    return m_alDataCachedByBrandAndPKVersion[brandID.ToString() + "|" + pKVersion.ToString()];
                }
                return null;
            }
        }

        /// <summary>
        /// The first list stored for a key wins; a later add for the same brand and version is
        /// ignored. Two threads can therefore both read the file, but only one list is kept.
        /// </summary>
        private void AddToCachedDLLInfo(int brandID, int pKVersion, CommonLibrary.PKDLLInfoByVersionList DLLInfoCallerWantsToCache)
        {
            lock (m_oLockObject)
            {
                if (!m_alDataCachedByBrandAndPKVersion.ContainsKey(brandID.ToString() + "|" + pKVersion.ToString()))
                {
                    m_alDataCachedByBrandAndPKVersion.Add(brandID.ToString() + "|" + pKVersion.ToString(), DLLInfoCallerWantsToCache);
                }
            }
        }

        /// <summary>
        /// The database type is probed from the folder holding the file. Access databases get a
        /// fixed password, SQLite databases get the one decrypted from PKInfo.dat, and any other
        /// result gives null.
        /// </summary>
        private string GetLocalDBPassword(string databasePath)
        {
            var localDBType = CommonLibrary.Brands.BrandsHelper.Exists_PPlusDBFile(System.IO.Path.GetDirectoryName(databasePath));
            if (localDBType == CommonLibrary.Brands.BrandDatabaseType.MSAccessDB)
            {
                return "LOCAL_ACCESS_DB_PASSWORD";
            }
            if (localDBType == CommonLibrary.Brands.BrandDatabaseType.SQLiteDB)
            {
                return GetLocalDBPasswordForSQLLite(databasePath);
            }
            return null;
        }

        /// <summary>
        /// The password is decrypted from PKInfo.dat in the database's folder, using a key derived
        /// from m_btPKDatKey. When that file is absent the initial string.Empty is returned
        /// unchanged.
        /// </summary>
        private string GetLocalDBPasswordForSQLLite(string databasePath)
        {
            string localPassword = string.Empty;
            if (System.IO.File.Exists(System.IO.Path.GetDirectoryName(databasePath) + @"\PKInfo.dat"))
            {
                var encryptor = new Encryption(ZALDETIA.CommonLibrary.Security.XOREncryptorDecryptor.EncryptDecrypt(System.Text.Encoding.UTF8.GetString(m_btPKDatKey)));
                localPassword = encryptor.Decrypt(System.IO.Path.GetDirectoryName(databasePath) + @"\PKInfo.dat");
            }
            return localPassword;
        }
        #endregion        
    }
}
