/*
 * Reads the autoloader's settings, keeps a log and a machine ID in the program folder, and wraps
 * the requests to the update service. Every request goes through DataAccessModule, which
 * ParseConfigFile builds, so that call must come before any request. Text answers are parsed by
 * splitting lines on newline and fields on tab; chunk answers are kept as raw bytes. A chunk is
 * looked for first in the local data cache, then in the global cache, and only then fetched from
 * the service. GetCacheLock, WriteFileToCache, UpdateVersionFile and RemoveLock share the lock
 * table and the version.txt and lock.txt files that mark a cache folder as filled or being filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Ionic.Zip;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.AutoloaderLib.Shared;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>
    /// The autoloader's library: its settings, log file, data caches, and the requests to the
    /// update service (through DataAccessModule) for manifests, versions and file chunks.
    /// Settings come from the program's settings file: RemoteServer1 + AutoloaderService name the
    /// service; DataCachePath, GlobalDataCachePath, CacheRole, DeleteObsoleteFiles, UsePKPatchFiles
    /// and ValidateCacheTotalFileSize are optional.
    /// </summary>
    public class AutoloaderLib
    {
        private const string LOG_FILE_NAME = "Autoloader.log";
        private const string MACHINE_ID_FILE_NAME = "Autoloader.mid";
        /// <summary>
        /// These names begin with a backslash because they are appended straight onto a cache
        /// folder path by concatenation. A folder whose version.txt holds the expected version
        /// counts as filled; a folder holding lock.txt counts as being filled.
        /// </summary>
        private const string CACHE_VERSION_FILE = "\\version.txt";
        private const string CACHE_LOCK_FILE = "\\lock.txt";

        /// <summary>
        /// Maps each lock ID this instance created to the full path of its lock file, so RemoveLock
        /// deletes only lock files this instance wrote. IDs never get an entry for a cache that is
        /// read rather than filled.
        /// </summary>
        private readonly Dictionary<string, string> m_oLocks = new Dictionary<string, string>();
        /// <summary>
        /// Brand names learned from GetBrandVersions, keyed by brand ID; a later answer overwrites
        /// the name stored for the same ID.
        /// </summary>
        private readonly Dictionary<int, string> m_oBrandNames = new Dictionary<int, string>();
        /// <summary>
        /// The session ID is held here as well because DataAccessModule exists only after
        /// ParseConfigFile, which copies this value into the module when it builds it.
        /// </summary>
        private string m_sSessionID = string.Empty;

        /// <summary>
        /// AppPath becomes RootDirectory, the base folder for the log, the machine ID file and the
        /// PK folders. No settings are read here.
        /// </summary>
        public AutoloaderLib(string AppPath)
        {
            this.RootDirectory = AppPath;
        }

        public string RootDirectory { get; private set; }

        public DataAccessManager DataAccessModule { get; private set; }

        /// <summary>The key the program signs in to the update service with; not part of this source.</summary>
        public string WebAuthenticationKey { get; set; } = string.Empty;

        public Icon ApplicationIconActual { get; set; }
        public string Remote_Server1 { get; set; }
        public string Secure_Service { get; set; }
        public string Authenticate_Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public string Session_ID
        {
            get { return m_sSessionID; }
            // The value is also pushed into DataAccessModule when the module already exists. When
            // set before ParseConfigFile, the value is only stored here and handed over once the
            // module is built.
            set
            {
                m_sSessionID = value;
                if (this.DataAccessModule != null)
                    this.DataAccessModule.SessionID = value;
            }
        }

        public bool IsInternalUser { get; set; }
        public bool DeleteObsoleteFiles { get; set; }
        public bool UsePKPatchFiles { get; set; }
        public bool UseSCCM { get; set; }
        public bool ValidateCacheTotalFileSize { get; set; }
        public CacheRoles CacheRole { get; set; }
        public CachePKVersionList CachePKVersionsNeeded { get; set; }
        public string DataCachePath { get; set; }
        public string GlobalDataCachePath { get; set; }
        public GlobalDataCacheServerInfo GlobalDataCacheServerInfo { get; private set; } = new GlobalDataCacheServerInfo();

        public bool DataCacheEnabled
        {
            // Both a cache path and a role other than None are needed. For example, a path set
            // with CacheRole None still counts as disabled.
            get { return !string.IsNullOrEmpty(this.DataCachePath) && this.CacheRole != CacheRoles.None; }
        }

        #region Settings and log

        /// <summary>
        /// Reads the settings file in AppPath and connects to the update service it names.
        /// </summary>
        public void ParseConfigFile(string AppPath, ref bool RecoveryOption)
        {
            string sSettings = Path.Combine(AppPath, clsApplicationObject.SETTINGS_FILE_NAME);
            clsApplicationConfiguration oConfig = new clsApplicationConfiguration(sSettings);
            // LoadSettings is given this object itself. GlobalDataCachePath is copied into
            // GlobalDataCacheServerInfo only after that call.
            clsApplicationConfiguration.LoadSettings(this, sSettings);
            this.ApplicationIconActual = oConfig.ApplicationIconActual;
            // A trailing slash is trimmed before the service name is appended directly to the
            // server. A missing setting becomes an empty string rather than null, so the
            // concatenation below never sees null.
            this.Remote_Server1 = (oConfig.RemoteServer1 ?? string.Empty).TrimEnd('/');
            this.Secure_Service = oConfig.AutoloaderService ?? string.Empty;
            this.Authenticate_Server = this.Remote_Server1 + this.Secure_Service;
            this.GlobalDataCacheServerInfo.Path = this.GlobalDataCachePath;
            // The module is built on the combined address. It then receives the session ID already
            // stored, because the Session_ID setter could not reach it before this point.
            this.DataAccessModule = new DataAccessManager(this.Authenticate_Server);
            this.DataAccessModule.SessionID = m_sSessionID;
        }

        public void PostMessageToLogFile(string Message, string Source)
        {
            PostMessageToLogFile(Message, Source, false);
        }

        /// <summary>Appends a dated line to Autoloader.log in the program folder.</summary>
        public void PostMessageToLogFile(string Message, string Source, bool IsError)
        {
            // Only IOException is swallowed, so a locked or unwritable log does not stop the run;
            // other exceptions still propagate. An error line reads "date time ERROR Source:
            // Message", and a normal line has no ERROR word. The time is local.
            try
            {
                File.AppendAllText(Path.Combine(this.RootDirectory, LOG_FILE_NAME),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + (IsError ? " ERROR " : " ") + Source + ": " + Message + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }

        #endregion

        #region Machine

        /// <summary>This machine's ID for the update service, made once and kept in the program folder.</summary>
        public Guid GetMID()
        {
            string sFile = Path.Combine(this.RootDirectory, MACHINE_ID_FILE_NAME);
            Guid gID;
            // The stored ID is used when the file exists and holds a GUID. When the file is
            // missing or does not parse, a new ID replaces its content. The ID therefore stays the
            // same across runs as long as the file survives. A failed write propagates its
            // exception.
            if (File.Exists(sFile) && Guid.TryParse(File.ReadAllText(sFile).Trim(), out gID))
                return gID;
            gID = Guid.NewGuid();
            File.WriteAllText(sFile, gID.ToString());
            return gID;
        }

        public MachineInformation GetMachineInformation()
        {
            return new MachineInformation();
        }

        /// <summary>This machine's first IPv4 address on the local network; empty when it has none.</summary>
        public string GetInternalIPAddress()
        {
            try
            {
                // The host name is resolved and the first IPv4 address is taken in the order the
                // resolver returns; IPv6 addresses are skipped. Only a SocketException leads to
                // the empty result.
                IPAddress oAddress = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return oAddress == null ? string.Empty : oAddress.ToString();
            }
            catch (SocketException)
            {
                return string.Empty;
            }
        }

        public bool SendMachineInformation(string SessionID, Guid UserID, Guid MachineID, string MachineName, string MachineInformation, string InternalIPAddress)
        {
            // The fields are joined with tabs in this order: machine ID, machine name, internal
            // IP, information. The result is true only when the service answers 200.
            return Post("Machine", string.Join("\t", MachineID.ToString(), MachineName, InternalIPAddress, MachineInformation));
        }

        public bool InsertAutoloaderServerSideRecords(AutoloaderServerSideUpdateRecordList Records)
        {
            // Starting from true means an empty list reports success. The &= keeps posting the
            // remaining records after a failure, and the result ends false if any post failed. A
            // record's errors are joined with "; " into one field.
            bool bSent = true;
            foreach (AutoloaderServerSideUpdateRecord oRecord in Records)
            {
                bSent &= Post("Record", string.Join("\t", oRecord.UpdateType.ToString(), oRecord.PKBrands, oRecord.PKVersion.ToString(), string.Join("; ", oRecord.Errors)));
            }
            return bSent;
        }

        #endregion

        #region Files

        /// <summary>A file's version: the MD5 hash of its content, in base 64.</summary>
        public string GenerateHashValue(string FileName)
        {
            // The hash is computed by streaming the file's bytes. The 16-byte MD5 digest becomes a
            // 24-character base 64 string. A missing file throws.
            using (MD5 oMD5 = MD5.Create())
            using (FileStream oStream = File.OpenRead(FileName))
            {
                return Convert.ToBase64String(oMD5.ComputeHash(oStream));
            }
        }

        /// <summary>Extracts every entry of a zip file into a folder, overwriting what is there.</summary>
        public static void UnzipFiles(string ZipFileName, string Destination)
        {
            using (ZipFile oZip = ZipFile.Read(ZipFileName))
            {
                // OverwriteSilently replaces files with the same name. Files already in
                // Destination that the zip does not hold are left in place.
                oZip.ExtractAll(Destination, ExtractExistingFileAction.OverwriteSilently);
            }
        }

        #endregion

        #region Update service

        /// <summary>The manifest of every file the update service holds for the program.</summary>
        public bool GetServerManifest(ref string Manifest, Guid UserID)
        {
            string sManifest = this.DataAccessModule.RequestText("Manifest", Query("user", UserID.ToString()));
            // A null answer is treated as a failed request. Manifest is then left as it was and
            // the failure is logged as an error.
            if (sManifest == null)
            {
                PostMessageToLogFile("The update service sent no manifest", "AutoloaderLib.GetServerManifest", true);
                return false;
            }
            Manifest = sManifest;
            return true;
        }

        public bool GetMostRecentPKVer(ref int PKVersion, Guid UserID)
        {
            // PKVersion changes only when the answer, after trimming, parses as an integer.
            return GetInt("PKVersion", Query("user", UserID.ToString()), ref PKVersion);
        }

        public bool GetConfiguratorVersionID(ref int ConfiguratorVersionID, ref string ConfiguratorPath, int ConfiguratorID, int ConfiguratorVersion, int PKVersion,
            ref int LocalDataAccessType, ref int PKType, ref int IncrementalPKType, ref string PKDLLInfo, ref string PKDLLListXML, ref int CompiledDLLType,
            ref List<int> PKDependencies, ref DateTime PKReleaseDate)
        {
            string sAnswer = this.DataAccessModule.RequestText("ConfiguratorVersion", Query("configurator", ConfiguratorID.ToString(), "version", ConfiguratorVersion.ToString(), "pk", PKVersion.ToString()));
            if (sAnswer == null)
                return false;
            // The answer is read as two lines: the version ID, then the configurator path. A
            // non-numeric first line makes int.Parse throw, and a one-line answer throws an index
            // error.
            string[] asParts = sAnswer.Split('\n');
            ConfiguratorVersionID = int.Parse(asParts[0]);
            ConfiguratorPath = asParts[1];
            return true;
        }

        /// <summary>The brands of the PK version with their file lists; false when the service has none to give.</summary>
        public bool GetBrandVersions(ref BrandVersionList Brands, int ConfiguratorID, int PKVersion, Guid UserID)
        {
            string sAnswer = this.DataAccessModule.RequestText("BrandVersions", Query("configurator", ConfiguratorID.ToString(), "pk", PKVersion.ToString(), "user", UserID.ToString()));
            if (sAnswer == null)
                return false;
            // Brands are appended to the list passed in, which is not cleared first, so two calls
            // on one list add each brand twice.
            Brands.PKVersion = PKVersion;
            foreach (string sLine in sAnswer.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each non-empty line is "ID, tab, name, tab, brand PK version". For example,
                // "7\tAlpha\t12" gives brand 7 named Alpha whose own PK version is 12, tagged with
                // the requested PKVersion.
                string[] asParts = sLine.Split('\t');
                BrandVersion oBrand = new BrandVersion { BrandID = int.Parse(asParts[0]), BrandName = asParts[1], BrandPKVersion = int.Parse(asParts[2]), PKVersion = PKVersion };
                m_oBrandNames[oBrand.BrandID] = oBrand.BrandName;
                Brands.Add(oBrand);
            }
            return true;
        }

        public string GetBackendNameFromBrandID(int BrandID)
        {
            string sName;
            // Falls back to the ID as text when GetBrandVersions has not reported the brand. For
            // example, an unknown brand 7 gives "7".
            return m_oBrandNames.TryGetValue(BrandID, out sName) ? sName : BrandID.ToString();
        }

        /// <summary>The brands of the list; with FilterByIDs only those whose ID is in BrandIDs.</summary>
        public BrandVersion[] GetAccessibleBrandVersions(BrandVersionList Brands, bool FilterByIDs, List<int> BrandIDs)
        {
            // A null list gives an empty array. When FilterByIDs is false, BrandIDs is never read
            // and may be null. When it is true, BrandIDs must not be null.
            if (Brands == null)
                return new BrandVersion[0];
            return Brands.Where(b => !FilterByIDs || BrandIDs.Contains(b.BrandID)).ToArray();
        }

        /// <summary>
        /// Whether the PK of the version is in the program folder (Braberen\path\pkN); Missing gets
        /// the brands whose own PK version is not there.
        /// </summary>
        public bool IsPKExist(string ConfiguratorPath, int PKVersion, BrandVersionList Brands, out BrandVersionList Missing)
        {
            // Missing is always a new list, even when Brands is null. Each brand is checked
            // against the folder of its own BrandPKVersion, not against PKVersion.
            Missing = new BrandVersionList { PKVersion = PKVersion };
            if (Brands != null)
            {
                foreach (BrandVersion oBrand in Brands)
                {
                    if (!IsPKExistForBrand(ConfiguratorPath, oBrand, oBrand.BrandPKVersion))
                        Missing.Add(oBrand);
                }
            }
            // The result concerns only the version's own folder and does not depend on Missing
            // being empty.
            return Directory.Exists(PKFolder(ConfiguratorPath, PKVersion));
        }

        public bool IsPKExistForBrand(string ConfiguratorPath, BrandVersion Brand, int PKVersion)
        {
            // The brand folder is named after BrandName, or after the ID when BrandName is null.
            return Directory.Exists(Path.Combine(PKFolder(ConfiguratorPath, PKVersion), Brand.BrandName ?? Brand.BrandID.ToString()));
        }

        private string PKFolder(string ConfiguratorPath, int PKVersion)
        {
            // Built by plain concatenation. For example, RootDirectory "C:\App", path "Cfg" and
            // version 12 give "C:\App\Braberen\Cfg\pk12".
            return this.RootDirectory + "\\Braberen\\" + ConfiguratorPath + "\\pk" + PKVersion;
        }

        public bool GetConfiguratorManifest(ref string Manifest, ref string ConfiguratorPath, ref int ConfiguratorVersionID, string ConfiguratorID, int ConfiguratorVersion, int PKVersion)
        {
            return GetText("ConfiguratorManifest", Query("configurator", ConfiguratorID, "version", ConfiguratorVersion.ToString(), "pk", PKVersion.ToString()), ref Manifest);
        }

        public bool GetPKManifest(ref string Manifest, int ConfiguratorVersion, int PKVersion)
        {
            // The three PK manifest calls share the "PKManifest" action and differ only in their
            // query. The zipped form adds the PK path and zipped=1, and the brand form adds the
            // configurator and brand IDs.
            return GetText("PKManifest", Query("version", ConfiguratorVersion.ToString(), "pk", PKVersion.ToString()), ref Manifest);
        }

        public bool GetZippedPKManifest(ref string Manifest, int ConfiguratorVersion, int PKVersion, string PKPath)
        {
            return GetText("PKManifest", Query("version", ConfiguratorVersion.ToString(), "pk", PKVersion.ToString(), "path", PKPath, "zipped", "1"), ref Manifest);
        }

        public bool GetBrandPKManifest(ref string Manifest, int ConfiguratorID, int ConfiguratorVersion, int PKVersion, int BrandID)
        {
            return GetText("PKManifest", Query("configurator", ConfiguratorID.ToString(), "version", ConfiguratorVersion.ToString(), "pk", PKVersion.ToString(), "brand", BrandID.ToString()), ref Manifest);
        }

        /// <summary>The number of chunks a file is sent in, packed as a zip archive.</summary>
        public bool GetTotalFileChunk(ref int TotalChunks, string FileName, string CacheName)
        {
            // The packing is sent as the numeric value of ZipTypes.Zip, not its name. The overload
            // below adds the file version to the same request.
            return GetInt("ChunkCount", Query("file", FileName, "zip", ((int)ZipTypes.Zip).ToString()), ref TotalChunks);
        }

        public bool GetTotalFileChunk(ref int TotalChunks, string FileName)
        {
            return GetTotalFileChunk(ref TotalChunks, FileName, null);
        }

        public bool GetTotalFileChunk(ref int TotalChunks, string FileName, int BrandID, string Version)
        {
            return GetInt("ChunkCount", Query("file", FileName, "zip", ((int)ZipTypes.Zip).ToString(), "version", Version), ref TotalChunks);
        }

        public bool GetFileSize(ref int FileSize, string FileName)
        {
            return GetInt("FileSize", Query("file", FileName), ref FileSize);
        }

        /// <summary>Appends Size bytes of the file from Offset to the stream.</summary>
        public bool GetChunked(ref FileStream FileStream, string FileName, int Offset, int Size)
        {
            byte[] abData;
            string sZipType;
            // The bytes are written at the stream's current position. On a non-200 answer nothing
            // is written and the stream is left as it was.
            if (this.DataAccessModule.Request("Range", Query("file", FileName, "offset", Offset.ToString(), "length", Size.ToString()), null, out abData, out sZipType) != HttpStatusCode.OK)
                return false;
            FileStream.Write(abData, 0, abData.Length);
            return true;
        }

        /// <summary>
        /// One chunk (from 1) of a packed file: from the data cache when ReadFromCache, else from the
        /// global cache when it is valid, else from the update service, which may pack it another
        /// way (ZipType) or answer that it is updating or has no such file (ServerStatus).
        /// </summary>
        public bool GetChunkedNCompressed(ref byte[] FileData, string FileName, int ChunkIndex, string CacheName, ref int ZipType, bool ReadFromCache, ref bool ChunkIsFromCache,
            out DownloadSources DownloadSource, ref AutoloaderReturnCode ServerStatus, bool GlobalCacheValid, bool AllowDownloadFromWebServer)
        {
            // The outputs are reset first, so a false return reports no source and no cache read.
            DownloadSource = DownloadSources.None;
            ChunkIsFromCache = false;
            string sCacheName = string.IsNullOrEmpty(CacheName) ? FileName : CacheName;
            // Example: CacheName "\Pk\Cfg", ZipType Zip and chunk 3 give "\Pk\Cfg" + "\Cfg" +
            // ".zip." + "3", which is "\Pk\Cfg\Cfg.zip.3". The name must contain a backslash,
            // because Substring(-1) throws. The extension follows ZipType, so a cached chunk is
            // found only under the packing asked for.
            string sChunk = sCacheName + sCacheName.Substring(sCacheName.LastIndexOf("\\")) + CacheExtension((ZipTypes)ZipType) + ChunkIndex;
            if (ReadFromCache && File.Exists(this.DataCachePath + sChunk))
            {
                FileData = File.ReadAllBytes(this.DataCachePath + sChunk);
                ChunkIsFromCache = true;
                DownloadSource = DownloadSources.DataCache;
                return true;
            }
            // The global cache is consulted only when the caller passes GlobalCacheValid, such as
            // a result of IsGlobalDataCacheValid.
            if (GlobalCacheValid && File.Exists(this.GlobalDataCacheServerInfo.Path + sChunk))
            {
                FileData = File.ReadAllBytes(this.GlobalDataCacheServerInfo.Path + sChunk);
                ChunkIsFromCache = true;
                DownloadSource = DownloadSources.GlobalDataCache;
                return true;
            }
            if (!AllowDownloadFromWebServer)
            {
                // When no cache holds the chunk and downloads are not allowed, the result is
                // reported as FileNotFound without contacting the service.
                ServerStatus = AutoloaderReturnCode.FileNotFound;
                return false;
            }
            string sZipType;
            HttpStatusCode eStatus = this.DataAccessModule.Request("Chunk", Query("file", FileName, "index", ChunkIndex.ToString(), "zip", ZipType.ToString()), null, out FileData, out sZipType);
            // Only 503 and 404 set ServerStatus. Any other failure leaves ServerStatus as the
            // caller passed it.
            if (eStatus == HttpStatusCode.ServiceUnavailable)
                ServerStatus = AutoloaderReturnCode.ServerUpdating;
            else if (eStatus == HttpStatusCode.NotFound)
                ServerStatus = AutoloaderReturnCode.FileNotFound;
            if (eStatus != HttpStatusCode.OK)
                return false;
            // When the service reports a packing, ZipType is replaced by it.
            if (sZipType != null)
                ZipType = int.Parse(sZipType);
            DownloadSource = DownloadSources.WebServer;
            return true;
        }

        /// <summary>A stored chunk file (name.zip.N) of the update service or of the data cache.</summary>
        public bool GetChunkedNZipped(ref byte[] FileData, string ChunkFileName, int BrandID, string UpdateServer, bool Zipped, bool ReadFromCache, ref bool ChunkIsFromCache,
            out DownloadSources DownloadSource, ref AutoloaderReturnCode ServerStatus, bool GlobalCacheValid)
        {
            DownloadSource = DownloadSources.None;
            ChunkIsFromCache = false;
            // The data cache is tried before the global cache. A null path skips a cache that is
            // not to be read. Each path is joined by concatenation with ChunkFileName.
            foreach (KeyValuePair<string, DownloadSources> oCache in new[] {
                new KeyValuePair<string, DownloadSources>(ReadFromCache ? this.DataCachePath : null, DownloadSources.DataCache),
                new KeyValuePair<string, DownloadSources>(GlobalCacheValid ? this.GlobalDataCacheServerInfo.Path : null, DownloadSources.GlobalDataCache) })
            {
                if (oCache.Key != null && File.Exists(oCache.Key + ChunkFileName))
                {
                    FileData = File.ReadAllBytes(oCache.Key + ChunkFileName);
                    ChunkIsFromCache = true;
                    DownloadSource = oCache.Value;
                    return true;
                }
            }
            string sZipType;
            // The whole file is asked for as one range, from offset 0 with length int.MaxValue.
            // Only a 503 answer sets ServerStatus.
            HttpStatusCode eStatus = this.DataAccessModule.Request("Range", Query("file", ChunkFileName, "offset", "0", "length", int.MaxValue.ToString()), null, out FileData, out sZipType);
            if (eStatus == HttpStatusCode.ServiceUnavailable)
                ServerStatus = AutoloaderReturnCode.ServerUpdating;
            if (eStatus != HttpStatusCode.OK)
                return false;
            DownloadSource = DownloadSources.WebServer;
            return true;
        }

        public AutoloaderReturnCode GetTotalFileChunkForSQLToAccess(ref int TotalChunks, string DatabaseName, string TableName, bool IsInternalUser, Guid FilterRecord, string Version, out bool CurrentVersionFound)
        {
            CurrentVersionFound = false;
            string sAnswer = this.DataAccessModule.RequestText("SqlToAccessChunkCount", Query("db", DatabaseName, "table", TableName, "internal", IsInternalUser.ToString(), "filter", FilterRecord.ToString(), "version", Version));
            if (sAnswer == null)
                return AutoloaderReturnCode.SystemError;
            // The first line is the chunk count. An optional second line of exactly "current" sets
            // CurrentVersionFound. For example, "5\ncurrent" gives 5 chunks and true.
            string[] asParts = sAnswer.Split('\n');
            TotalChunks = int.Parse(asParts[0]);
            CurrentVersionFound = asParts.Length > 1 && asParts[1] == "current";
            return AutoloaderReturnCode.Success;
        }

        public bool GetSqlToAccessChunkedNZipped(ref byte[] Chunk, string DatabaseName, string TableName, Guid FilterRecord, bool IsInternalUser, string Version, int ChunkIndex,
            string CacheChunkPath, ref bool DownloadedFromDataCache, bool CurrentVersionFound, out DownloadSources DownloadSource)
        {
            // Passes false for Base64, so this chunk is kept as the raw bytes of the answer.
            return GetSqlChunk(ref Chunk, "SqlToAccessChunk", Query("db", DatabaseName, "table", TableName, "filter", FilterRecord.ToString(), "internal", IsInternalUser.ToString(),
                "version", Version, "index", ChunkIndex.ToString(), "current", CurrentVersionFound.ToString()), CacheChunkPath, false, ref DownloadedFromDataCache, out DownloadSource);
        }

        public bool GetSqlToAccessIncrementalUpdateChunkedNZipped(ref byte[] Chunk, int UpdateID, int ChunkIndex, string CacheChunkPath, ref bool DownloadedFromDataCache, bool Base64,
            out DownloadSources DownloadSource)
        {
            return GetSqlChunk(ref Chunk, "SqlToAccessIncrementalChunk", Query("update", UpdateID.ToString(), "index", ChunkIndex.ToString()), CacheChunkPath, Base64,
                ref DownloadedFromDataCache, out DownloadSource);
        }

        /// <summary>A chunk from the data cache when a cache path is given, else from the service (base 64 text when Base64).</summary>
        private bool GetSqlChunk(ref byte[] Chunk, string Action, string Query, string CacheChunkPath, bool Base64, ref bool DownloadedFromDataCache, out DownloadSources DownloadSource)
        {
            // A cached copy is read only when a cache path is given and its file exists. The
            // global cache is not consulted here.
            if (!string.IsNullOrEmpty(CacheChunkPath) && File.Exists(this.DataCachePath + CacheChunkPath))
            {
                Chunk = File.ReadAllBytes(this.DataCachePath + CacheChunkPath);
                DownloadedFromDataCache = true;
                DownloadSource = DownloadSources.DataCache;
                return true;
            }
            DownloadedFromDataCache = false;
            DownloadSource = DownloadSources.None;
            string sZipType;
            if (this.DataAccessModule.Request(Action, Query, null, out Chunk, out sZipType) != HttpStatusCode.OK)
                return false;
            // In base 64 mode the answer bytes are read as ASCII text and decoded. Malformed text
            // throws a FormatException.
            if (Base64)
                Chunk = Convert.FromBase64String(Encoding.ASCII.GetString(Chunk));
            DownloadSource = DownloadSources.WebServer;
            return true;
        }

        #endregion

        #region Data cache

        public bool DoValidateCacheTotalFileSize()
        {
            return this.ValidateCacheTotalFileSize;
        }

        /// <summary>
        /// Decides how a file's chunks use the data cache. When the cache holds the version with
        /// all its chunks, CacheVersion gets the version (read from the cache); else, when no other
        /// machine is filling it, a lock is taken and OldCacheLockGuid gets its ID (fill the cache).
        /// With ChunkSize, cached chunks of another size are reported in ValidationErrors and the
        /// cache is filled anew. False when the cache is busy.
        /// </summary>
        public bool GetCacheLock(AutoloaderStatusThreadHelper ThreadHelper, ref string CacheVersion, ref string OldCacheLockGuid, string CacheName, string ChunkBaseName,
            int TotalChunks, string Version, long? ChunkSize, ref List<string> ValidationErrors, bool GlobalCache = false)
        {
            // The folder is the global or local cache root with CacheName appended.
            string sFolder = (GlobalCache ? this.GlobalDataCacheServerInfo.Path : this.DataCachePath) + CacheName;
            if (File.Exists(sFolder + CACHE_VERSION_FILE) && File.ReadAllText(sFolder + CACHE_VERSION_FILE).Trim() == Version)
            {
                bool bComplete = true;
                // The loop stops at the first missing or wrong-sized chunk. The last chunk is
                // exempt from the size check, so it may be shorter. Example: TotalChunks 3 and
                // ChunkSize 1024 require chunks 1 and 2 to hold 1024 bytes each, while chunk 3 may
                // be any size. With TotalChunks 0 the loop does not run, and a matching version
                // alone counts as complete.
                for (int i = 1; i <= TotalChunks && bComplete; i++)
                {
                    FileInfo oChunk = new FileInfo(sFolder + ChunkBaseName + i);
                    bComplete = oChunk.Exists;
                    if (bComplete && ChunkSize.HasValue && i < TotalChunks && oChunk.Length != ChunkSize.Value)
                    {
                        ValidationErrors.Add("Cached chunk " + oChunk.FullName + " holds " + oChunk.Length + " bytes, not " + ChunkSize.Value);
                        bComplete = false;
                    }
                }
                if (bComplete)
                {
                    // No lock is taken for a read, so OldCacheLockGuid is left untouched.
                    CacheVersion = Version;
                    return true;
                }
            }
            // This code never fills or locks the global cache. Any existing lock file, whoever
            // wrote it, makes the local cache count as busy.
            if (GlobalCache || File.Exists(sFolder + CACHE_LOCK_FILE))
                return false;
            Directory.CreateDirectory(sFolder);
            // The new lock ID is written into the lock file and recorded for RemoveLock.
            // WriteAllText does not create folders, which is why the folder is created first.
            string sLock = Guid.NewGuid().ToString();
            File.WriteAllText(sFolder + CACHE_LOCK_FILE, sLock);
            m_oLocks[sLock] = sFolder + CACHE_LOCK_FILE;
            OldCacheLockGuid = sLock;
            return true;
        }

        /// <summary>Gives up a lock this run took; a read of the cache holds none.</summary>
        public void RemoveLock(string CacheLock)
        {
            string sLockFile;
            // An ID this instance did not record, such as an empty one, does nothing.
            if (m_oLocks.TryGetValue(CacheLock, out sLockFile))
            {
                File.Delete(sLockFile);
                m_oLocks.Remove(CacheLock);
            }
        }

        public void WriteFileToCache(string FileName, byte[] Data)
        {
            // The folder is created first because WriteAllBytes does not create missing folders.
            // FileName is joined to DataCachePath by concatenation, so it needs its own leading
            // separator.
            Directory.CreateDirectory(Path.GetDirectoryName(this.DataCachePath + FileName.Replace('\\', Path.DirectorySeparatorChar)));
            File.WriteAllBytes(this.DataCachePath + FileName, Data);
        }

        public void UpdateVersionFile(string CacheName, string Version)
        {
            // GetCacheLock and IsGlobalDataCacheValid compare this file's trimmed text with the
            // version. GetCacheLock additionally checks the chunks.
            File.WriteAllText(this.DataCachePath + CacheName + CACHE_VERSION_FILE, Version);
        }

        /// <summary>Whether the global cache holds the version of the file.</summary>
        public bool IsGlobalDataCacheValid(string CacheName, int TotalChunks, string Version)
        {
            string sVersionFile = this.GlobalDataCacheServerInfo.Path + CacheName + CACHE_VERSION_FILE;
            // Only the version file is checked here, not the chunks. A TotalChunks of 0 or less
            // always gives false.
            return TotalChunks > 0 && File.Exists(sVersionFile) && File.ReadAllText(sVersionFile).Trim() == Version;
        }

        public static string CacheExtension(ZipTypes ZipType)
        {
            // For example, GZip gives ".gz.", so chunk 2 ends in ".gz.2". Every other type, Zip
            // included, gives ".zip.".
            switch (ZipType)
            {
                case ZipTypes.Compression:
                    return ".cmp.";
                case ZipTypes.GZip:
                    return ".gz.";
                default:
                    return ".zip.";
            }
        }

        #endregion

        #region Requests

        private static string Query(params string[] NamesAndValues)
        {
            StringBuilder sb = new StringBuilder();
            // The arguments are read as name and value pairs. An odd trailing name is dropped, a
            // null value becomes empty, and only values are escaped. For example, ("file", "a b",
            // "zip", "1") gives "file=a%20b&zip=1".
            for (int i = 0; i + 1 < NamesAndValues.Length; i += 2)
            {
                if (sb.Length > 0)
                    sb.Append('&');
                sb.Append(NamesAndValues[i]).Append('=').Append(Uri.EscapeDataString(NamesAndValues[i + 1] ?? string.Empty));
            }
            return sb.ToString();
        }

        private bool GetInt(string Action, string Query, ref int Value)
        {
            string sAnswer = this.DataAccessModule.RequestText(Action, Query);
            int iValue;
            // Value changes only when the answer, after trimming, parses as an integer.
            if (sAnswer == null || !int.TryParse(sAnswer.Trim(), out iValue))
                return false;
            Value = iValue;
            return true;
        }

        private bool GetText(string Action, string Query, ref string Text)
        {
            string sAnswer = this.DataAccessModule.RequestText(Action, Query);
            if (sAnswer == null)
                return false;
            Text = sAnswer;
            return true;
        }

        private bool Post(string Action, string Body)
        {
            byte[] abAnswer;
            string sZipType;
            // The body is sent with an empty query. The answer bytes are discarded, and only a 200
            // answer counts as success.
            return this.DataAccessModule.Request(Action, string.Empty, Body, out abAnswer, out sZipType) == HttpStatusCode.OK;
        }

        #endregion
    }
}
