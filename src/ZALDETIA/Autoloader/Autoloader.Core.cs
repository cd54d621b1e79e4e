using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ZALDETIA.AutoloaderLib;
using ZALDETIA.AutoloaderLib.Shared;
using ZALDETIA.AutoloaderLib.Shared.DatabaseAccessLibrary;
using ZALDETIA.Autoloader.Configurator;
using ZALDETIA.Autoloader.Shared;

namespace ZALDETIA.Autoloader
{
    /// <summary>
    /// The update engine: signs in to the update service (DoLogin), finds the program files that
    /// differ from the service's (CheckForUpdates), downloads them in compressed chunks into a temp
    /// folder (DownloadUpdates), then backs the program folder up, removes the files to delete and
    /// puts the new files in place (ApplyUpdates).
    /// </summary>
    public partial class Autoloader
    {
        /// <summary>The licence file beside the program; the purge list is read from it.</summary>
        public const string LICENSE_ENC = "License.enc";

        /// <summary>The backup of the program folder, inside it (written with this system's separator,
        /// as the folder listing gives it, so that the backup does not copy itself).</summary>
        public static readonly string BACK_UP_FOLDER_NAME = Path.DirectorySeparatorChar + "Backup";

        private const string AUTOLOADER_DISABLED_MESSAGE = "The update server is updating; the autoloader was cancelled.";
        private const string MANIFEST_FILE_NAME = "AutoloaderManifest.xml";

        /// <summary>The first local database schema version that is updated by update sets; older ones are created anew.</summary>
        private const int BRABEREN_VERSION = 1;

        private readonly AutoloaderLib.AutoloaderLib oAutoloaderLib;
        private readonly AutoloaderStatusThreadHelper m_oALThreadHelper;
        private DownloadInfo m_oDownloadInfo = new DownloadInfo();
        private long m_nTotalChunks;
        private string m_sCacheLock = string.Empty;
        private readonly AutoloaderServerSideUpdateRecordList m_alCacheValidationErrors = new AutoloaderServerSideUpdateRecordList();
        private readonly List<string> m_alPreviousTempDirectories = new List<string>();
        private int ZipTempNumber;

        private Guid m_gMachineID;
        private MachineInformation m_oMachineInfo;

        // what the manifest asks for
        private FileStructList alFiles = new FileStructList();
        private FileStructList alConfiguratorFiles = new FileStructList();
        private List<ConfiguratorRecord> alConfigurators = new List<ConfiguratorRecord>();
        private List<string> alDBIntegrationXml = new List<string>();
        private DBStruct[] arDBIntegration;
        private DBStruct[] BrandedDatabases;
        private List<string> BrandedDatabasesXml = new List<string>();
        private DBStruct[] SqlToAccessDatabases;
        private List<VersionsSet> m_oBraberenDatabaseUpdateSets;
        private List<PKVendorAutoloaderInformation> m_oPKVendorClientsDBUpdateInformation;
        private List<ApplicationInstall> m_lApplicationInstalls = new List<ApplicationInstall>();
        private List<FileStructList> m_alAdditionalDownloads = new List<FileStructList>();
        private List<FileStructList> m_alAdditionalBrandedDatabaseDownloads = new List<FileStructList>();
        private List<ZipFileStruct> m_alZipFileDownloads = new List<ZipFileStruct>();
        private List<ZipFileStruct> m_alCentralizedFilteringRuleDownloads = new List<ZipFileStruct>();
        private bool m_bConvertBraberenDB, bUpdateConfigurator, bUpdatePK, IsUpdateBraberenDB, bUpdateReportingDB, bUpdateDBIntegration,
            bUpdateBrandedDatabases, bUpdateSqlToAccessDatabases, m_bUpdateApplicationInstalls;
        private int m_iSetZeroLocalVersion;

        // the configurator and PK versions of the service
        private int ConfiguratorID, ConfiguratorVersion, ConfiguratorVersionID, PKVersion;
        private string ConfiguratorPath = string.Empty;
        private int LocalDataAccessType, PKType, IncrementalPKType, CompiledDLLType;
        private string m_oPKDLLInfo = string.Empty, m_sPKDLLListXML = string.Empty;
        private List<int> m_lPKDependencies = new List<int>();
        private DateTime m_dtPKReleaseDate;
        private BrandVersionList m_oPKBrandVersions, m_oPKMissingBrands;

        /// <param name="RootDirectory">the program folder, which holds the settings file.</param>
        /// <param name="IsSilentMode">true: no window and no message box.</param>
        public Autoloader(string RootDirectory, bool IsSilentMode)
        {
            this.RootDirectory = RootDirectory.TrimEnd('\\', '/');
            this.IsSilentMode = IsSilentMode;
            this.oAutoloaderLib = new AutoloaderLib.AutoloaderLib(this.RootDirectory);
            bool bRecoveryOption = true;
            this.oAutoloaderLib.ParseConfigFile(this.RootDirectory, ref bRecoveryOption);
            this.UpdateServer = this.oAutoloaderLib.Authenticate_Server;
            // Each run downloads into its own temp folder; the folders of earlier runs that did not
            // finish are kept, and their files are reused when their hash is the one wanted.
            string sTempBase = Path.Combine(Path.GetTempPath(), "Autoloader");
            if (Directory.Exists(sTempBase))
                m_alPreviousTempDirectories.AddRange(Directory.GetDirectories(sTempBase));
            this.TempDirectory = Path.Combine(sTempBase, DateTime.Now.ToString("yyyyMMddHHmmss") + "." + Guid.NewGuid().ToString("N").Substring(0, 8));
            this.ZipTempDirectory = Path.GetTempPath();
            m_oALThreadHelper = new AutoloaderStatusThreadHelper(new AutoloaderStatusForm());
        }

        public string RootDirectory { get; private set; }
        public string TempDirectory { get; private set; }
        public string ZipTempDirectory { get; private set; }
        public string UpdateServer { get; private set; }
        public bool IsSilentMode { get; private set; }

        /// <summary>True when the update service runs the autoloader to fill a data cache: nothing is unpacked.</summary>
        public bool RunningFromService { get; set; }

        public Guid UserID { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public string SessionID { get; private set; }
        public DateTime PasswordExpirationDate { get; private set; }

        #region Update run

        /// <summary>
        /// Asks the update service for its manifest and writes AutoloaderManifest.xml with the files
        /// that are not on this machine or whose hash differs (an unversioned file only when it is
        /// missing); then reads it (ProcessManifest). Returns the number of files to update.
        /// </summary>
        public int CheckForUpdates()
        {
            string sServerManifest = string.Empty;
            if (!this.oAutoloaderLib.GetServerManifest(ref sServerManifest, this.UserID))
            {
                throw new Exception("ErrorGettingManifest");
            }
            XmlDocument oManifest = new XmlDocument();
            oManifest.LoadXml(sServerManifest);
            foreach (XmlElement oFile in oManifest.SelectNodes("//File").Cast<XmlElement>().ToList())
            {
                string sLocal = this.RootDirectory + oFile.GetAttribute("Name");
                bool bExists = File.Exists(sLocal);
                oFile.SetAttribute("FileExistsOnLocalMachine", bExists.ToString());
                if (bExists && (oFile.GetAttribute("UnversionedFile") == bool.TrueString
                    || this.oAutoloaderLib.GenerateHashValue(sLocal) == oFile.GetAttribute("Version")))
                {
                    oFile.ParentNode.RemoveChild(oFile);
                }
            }
            oManifest.Save(Path.Combine(this.RootDirectory, MANIFEST_FILE_NAME));
            ProcessManifest();
            this.oAutoloaderLib.PostMessageToLogFile(this.alFiles.Count + " files to update", "Autoloader.CheckForUpdates", false);
            return this.alFiles.Count;
        }

        /// <summary>Downloads the files of the manifest into the temp folder; false when one fails or the run is cancelled.</summary>
        public bool DownloadUpdates()
        {
            m_oDownloadInfo = new DownloadInfo();
            m_nTotalChunks = 0;
            long lTotal = TotalFileSize(new FileStructList());
            m_oDownloadInfo.TotalChunks = m_nTotalChunks;
            InitializeProgressBar(Math.Max(lTotal, 1), 1, true, m_oALThreadHelper);
            WriteOverview();
            // The temp folders are made first: under Mono a folder's attributes cannot be set through
            // the DirectoryInfo that created it (PrepareTempFileInfo).
            foreach (FileStruct oFile in this.alFiles)
            {
                Directory.CreateDirectory(Path.GetDirectoryName((this.TempDirectory + oFile.FileName).Replace('\\', Path.DirectorySeparatorChar)));
            }
            return GetApplicationFiles(m_oALThreadHelper, true);
        }

        /// <summary>
        /// Backs the program folder up, deletes the files and folders to delete, puts the downloaded
        /// files in place and removes the temp folders and the manifest.
        /// </summary>
        public void ApplyUpdates()
        {
            CreateBackup();
            foreach (FileInfoToDelete oDelete in GetSpecifiedFilesToDelete())
            {
                if (oDelete.IsFile)
                {
                    File.SetAttributes(oDelete.FullName, FileAttributes.Normal);
                    File.Delete(oDelete.FullName);
                }
                else
                {
                    DeleteDirectoryRecursively(new DirectoryInfo(oDelete.FullName));
                }
                this.oAutoloaderLib.PostMessageToLogFile("Deleted " + oDelete.FullName, "Autoloader.ApplyUpdates", false);
            }
            foreach (FileStruct oFile in this.alFiles)
            {
                string sTemp = this.TempDirectory + oFile.FileName;
                if (File.Exists(sTemp))
                {
                    string sTarget = this.RootDirectory + oFile.FileName;
                    Directory.CreateDirectory(Path.GetDirectoryName(sTarget.Replace('\\', Path.DirectorySeparatorChar)));
                    File.Copy(sTemp, sTarget, true);
                }
            }
            foreach (string sTempDir in m_alPreviousTempDirectories.Concat(new[] { this.TempDirectory }))
            {
                DeleteDirectoryRecursively(new DirectoryInfo(sTempDir));
            }
            File.Delete(Path.Combine(this.RootDirectory, MANIFEST_FILE_NAME));
        }

        /// <summary>
        /// The files of a PK version through the service's PK path (CheckConfiguratorOrPKUpdate with
        /// zipped manifests); false when the service cannot list them or its newest PK version, the
        /// one it serves, is another.
        /// </summary>
        public bool GetPKUpdateFiles(int PKVersionWanted, FileStructList PKFiles)
        {
            bool bUpdateInfoPassed = false;
            return CheckConfiguratorOrPKUpdate(true, true, PKFiles, out m_oPKBrandVersions, out m_oPKMissingBrands, ref bUpdateInfoPassed) && this.PKVersion == PKVersionWanted;
        }

        /// <summary>
        /// Downloads the PK files GetPKUpdateFiles listed (GetPKFiles: compressed chunks, unzipped in
        /// the temp folder) and puts them in place in the program folder; false when one fails.
        /// </summary>
        public bool DownloadPKUpdate(FileStructList PKFiles)
        {
            foreach (FileStruct oFile in PKFiles)
            {
                Directory.CreateDirectory(Path.GetDirectoryName((this.TempDirectory + oFile.FileName).Replace('\\', Path.DirectorySeparatorChar)));
            }
            if (!GetPKFiles(m_oALThreadHelper, true, PKFiles, m_oPKBrandVersions, m_oPKMissingBrands, null, this.PKVersion, false))
                return false;
            foreach (string sTemp in Directory.GetFiles(this.TempDirectory, "*", SearchOption.AllDirectories))
            {
                string sTarget = this.RootDirectory + sTemp.Substring(this.TempDirectory.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
                File.Copy(sTemp, sTarget, true);
            }
            DeleteDirectoryRecursively(new DirectoryInfo(this.TempDirectory));
            return true;
        }

        #endregion

        #region Manifests

        /// <summary>Reads the file lists of a manifest (Files elements) into alFiles.</summary>
        private void TraverseManifest(XmlElement Root)
        {
            foreach (XmlElement oFiles in Root.SelectNodes("Files"))
            {
                ReadFiles(oFiles, this.alFiles);
            }
        }

        private void ProcessSecondaryManifest(string Manifest, FileStructList Files)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml(Manifest);
            foreach (XmlElement oFiles in oDoc.DocumentElement.SelectNodes("Files"))
            {
                ReadFiles(oFiles, Files);
            }
        }

        private static void ReadFiles(XmlElement FilesElement, FileStructList Files)
        {
            DownloadType eType;
            if (Enum.TryParse(FilesElement.GetAttribute("DownloadType"), out eType))
                Files.DownloadType = eType;
            foreach (XmlElement oFile in FilesElement.SelectNodes("File"))
            {
                ZipTypes eZip;
                Enum.TryParse(oFile.GetAttribute("ZipType"), out eZip);
                int iChunkSize;
                int.TryParse(oFile.GetAttribute("FileChunkSize"), out iChunkSize);
                DateTime dtStamp;
                Files.Add(new FileStruct
                {
                    FileName = oFile.GetAttribute("Name"),
                    BasePath = oFile.GetAttribute("BasePath"),
                    Version = oFile.GetAttribute("Version"),
                    UnversionedFile = oFile.GetAttribute("UnversionedFile") == bool.TrueString,
                    FileExistsOnLocalMachine = oFile.GetAttribute("FileExistsOnLocalMachine") == bool.TrueString,
                    FileChunkSize = iChunkSize,
                    ZipType = eZip,
                    TimeStamp = DateTime.TryParse(oFile.GetAttribute("TimeStamp"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dtStamp) ? dtStamp : (DateTime?)null
                });
            }
        }

        /// <summary>
        /// Gets the PK manifest of each brand (not yet there, when MissingBrands is given) and reads
        /// its file lists into the brand: Files elements of Type Pk, PkPatch, PkManual,
        /// PkManualPatch or PkUnzipped; files of no type are the main PK's (ManifestList).
        /// </summary>
        private bool ProcessBrandManifests(int ConfiguratorID, int ConfiguratorVersion, int PKVersion, FileStructList ManifestList,
            BrandVersionList BrandVersions, BrandVersionList MissingBrands)
        {
            foreach (BrandVersion oBrand in this.oAutoloaderLib.GetAccessibleBrandVersions(BrandVersions, MissingBrands != null, BrandVersionList.GetBrandIDs(MissingBrands)))
            {
                string sManifest = string.Empty;
                if (!this.oAutoloaderLib.GetBrandPKManifest(ref sManifest, ConfiguratorID, ConfiguratorVersion, PKVersion, oBrand.BrandID))
                    return false;
                XmlDocument oDoc = new XmlDocument();
                oDoc.LoadXml(sManifest);
                foreach (XmlElement oFiles in oDoc.DocumentElement.SelectNodes("Files"))
                {
                    switch (oFiles.GetAttribute("Type"))
                    {
                        case "Pk": ReadFiles(oFiles, oBrand.PkFiles); break;
                        case "PkPatch": ReadFiles(oFiles, oBrand.PkPatchFiles); break;
                        case "PkManual": ReadFiles(oFiles, oBrand.PkManualFiles); break;
                        case "PkManualPatch": ReadFiles(oFiles, oBrand.PkManualPatchFiles); break;
                        case "PkUnzipped": ReadFiles(oFiles, oBrand.PkUnzippedFiles); break;
                        default: ReadFiles(oFiles, ManifestList); break;
                    }
                }
                int iDiffVersion;
                if (int.TryParse(oDoc.DocumentElement.GetAttribute("BinaryDiffVersion"), out iDiffVersion))
                    oBrand.BinaryDiffVersion = iDiffVersion;
            }
            return true;
        }

        /// <summary>Writes a file list as a manifest into the program folder.</summary>
        private void SaveSecondaryManifest(string FileName, FileStructList Files)
        {
            XmlDocument oDoc = new XmlDocument();
            XmlElement oFiles = (XmlElement)oDoc.AppendChild(oDoc.CreateElement("AutoloaderManifest")).AppendChild(oDoc.CreateElement("Files"));
            oFiles.SetAttribute("DownloadType", Files.DownloadType.ToString());
            foreach (FileStruct oStruct in Files)
            {
                XmlElement oFile = (XmlElement)oFiles.AppendChild(oDoc.CreateElement("File"));
                oFile.SetAttribute("Name", oStruct.FileName);
                oFile.SetAttribute("BasePath", oStruct.BasePath);
                oFile.SetAttribute("Version", oStruct.Version);
                oFile.SetAttribute("ZipType", oStruct.ZipType.ToString());
                oFile.SetAttribute("FileChunkSize", oStruct.FileChunkSize.ToString());
            }
            oDoc.Save(Path.Combine(this.RootDirectory, FileName));
        }

        /// <summary>Takes a file that has been fetched off the manifest on disk, so that a new run fetches only the rest.</summary>
        private void UpdateFilesManifest(string FileName, string ManifestFilePath)
        {
            if (!File.Exists(ManifestFilePath))
                return;
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(ManifestFilePath);
            foreach (XmlElement oFile in oDoc.SelectNodes("//File").Cast<XmlElement>().Where(f => f.GetAttribute("Name") == FileName).ToList())
            {
                oFile.ParentNode.RemoveChild(oFile);
            }
            oDoc.Save(ManifestFilePath);
        }

        #endregion

        #region Downloads

        private static void RunDelegateOnThreadedUI(AutoloaderStatusForm ThreadedUI, Delegate InputDelegate, params object[] Options)
        {
            if (ThreadedUI != null && ThreadedUI.UICreated && !ThreadedUI.Canceled)
            {
                if (Options != null)
                    ThreadedUI.Invoke(InputDelegate, Options);
                else
                    ThreadedUI.Invoke(InputDelegate);
            }
        }

        private void LogCacheValidationErrors(List<string> cacheValidationErrors)
        {
            LogCacheValidationErrors(cacheValidationErrors, null, null);
        }

        /// <summary>Fetches a file as it is, in chunks, into the temp folder (the way before compressed downloads).</summary>
        private bool GetSingleFile(AutoloaderStatusThreadHelper ThreadHelper, string FileName, string BasePath)
        {
            FileStream oStream = CreateTempFile(FileName);
            try
            {
                return GetFileChunked(ThreadHelper, ref oStream, BasePath + FileName);
            }
            finally
            {
                oStream.Dispose();
            }
        }

        private bool GetChunkedPKFiles(AutoloaderStatusThreadHelper ThreadHelper, FileStructList PKFileList)
        {
            bool bSuccess = true;
            foreach (FileStruct oFile in PKFileList)
            {
                bSuccess = bSuccess && GetSingleFile(ThreadHelper, oFile.FileName, oFile.BasePath);
            }
            return bSuccess;
        }

        /// <summary>Downloads the PK files (or patch files) of a brand into the temp folder; true when all came.</summary>
        private bool GetChunkedNZippedPKFilesForBrand(AutoloaderStatusThreadHelper ThreadHelper, string TempPath, bool UsingPkDownloadThread, FileStructList Files,
            BrandVersion Brand, bool PatchFiles, bool ManualFiles)
        {
            foreach (FileStruct oFile in Files)
            {
                if (!GetSingleCompressedFile(ThreadHelper, oFile, oFile.BasePath, string.Empty, oFile.ZipType, true, true))
                {
                    this.oAutoloaderLib.PostMessageToLogFile("Failed to get " + (PatchFiles ? "patch " : string.Empty) + "file " + oFile.FileName + " of brand " + Brand.BrandName,
                        "Autoloader.GetChunkedNZippedPKFilesForBrand", true);
                    return false;
                }
                RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDUpdateTotalProgressBar, null);
            }
            return true;
        }

        /// <summary>
        /// Downloads the main PK files (not for patches) and the files of each accessible brand that
        /// is not skipped or already fetched from a manual list; each brand fetched is recorded.
        /// </summary>
        private bool GetChunkedNZippedPKFiles(AutoloaderStatusThreadHelper ThreadHelper, string TempPath, bool UsingPkDownloadThread, FileStructList PKFileList,
            BrandVersionList BrandVersions, BrandVersionList MissingBrands, AutoloaderServerSideUpdateRecord UpdateRecord, bool PatchFiles,
            List<int> BrandsToSkip, List<int> BrandsProcessedByManualFiles, bool StartTimer)
        {
            bool bSuccess = PatchFiles || GetChunkedNZippedPKFilesForBrand(ThreadHelper, TempPath, UsingPkDownloadThread, PKFileList, new BrandVersion { BrandName = "MainPK" }, false, false);
            foreach (BrandVersion oBrand in this.oAutoloaderLib.GetAccessibleBrandVersions(BrandVersions, MissingBrands != null, BrandVersionList.GetBrandIDs(MissingBrands)))
            {
                if (!bSuccess)
                    break;
                if ((BrandsToSkip != null && BrandsToSkip.Contains(oBrand.BrandID)) || BrandsProcessedByManualFiles.Contains(oBrand.BrandID))
                    continue;
                FileStructList oFiles = PatchFiles ? oBrand.PkPatchFiles : oBrand.PkFiles;
                bSuccess = GetChunkedNZippedPKFilesForBrand(ThreadHelper, TempPath, UsingPkDownloadThread, oFiles, oBrand, PatchFiles, false);
                if (bSuccess && oFiles.Count > 0 && UpdateRecord != null)
                {
                    UpdateRecord.RecordBrandProcessed(oBrand.BrandName);
                    UpdateRecord.RecordBrandVersionProcessed(oBrand.BrandID, oBrand.BrandPKVersion);
                }
            }
            return bSuccess;
        }

        /// <summary>Unpacks the downloaded zip files of the PK (and of the brands not skipped) in the temp folder.</summary>
        private bool UnzipPKFiles(AutoloaderStatusThreadHelper ThreadHelper, FileStructList PKFileList, BrandVersionList BrandVersions, BrandVersionList MissingBrands,
            bool PatchFiles, List<int> BrandsToSkip, int PKVersionToGet, List<int> BrandsProcessedByManualFiles)
        {
            List<FileStruct> lstFiles = PatchFiles ? new List<FileStruct>() : new List<FileStruct>(PKFileList);
            foreach (BrandVersion oBrand in this.oAutoloaderLib.GetAccessibleBrandVersions(BrandVersions, MissingBrands != null, BrandVersionList.GetBrandIDs(MissingBrands)))
            {
                if (oBrand.BrandPKVersion == PKVersionToGet && (BrandsToSkip == null || !BrandsToSkip.Contains(oBrand.BrandID)))
                    lstFiles.AddRange(PatchFiles ? oBrand.PkPatchFiles : oBrand.PkFiles);
            }
            foreach (FileStruct oFile in lstFiles.Where(f => f.FileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase)))
            {
                if (ThreadHelper.oThreadedUI.Canceled)
                    return false;
                string sZip = this.TempDirectory + oFile.FileName;
                if (!File.Exists(sZip))
                    continue;
                AutoloaderLib.AutoloaderLib.UnzipFiles(sZip, Path.GetDirectoryName(sZip.Replace('\\', Path.DirectorySeparatorChar)));
                File.Delete(sZip);
            }
            return true;
        }

        /// <summary>
        /// Applies the downloaded patch files (name.patch in the temp folder) of the brands at the
        /// PK version to the brand's files of the PK they patch, writing the patched files into
        /// the temp folder. Returns the brands whose patches all applied.
        /// </summary>
        private List<int> ApplyPKBinaryPatchFiles(AutoloaderStatusThreadHelper ThreadHelper, BrandVersionList BrandVersions, BrandVersionList MissingBrands, int PKVersionToGet)
        {
            List<int> lstPatched = new List<int>();
            foreach (BrandVersion oBrand in this.oAutoloaderLib.GetAccessibleBrandVersions(BrandVersions, MissingBrands != null, BrandVersionList.GetBrandIDs(MissingBrands)))
            {
                if (oBrand.BrandPKVersion != PKVersionToGet || oBrand.BinaryDiffVersion <= 0 || oBrand.PkPatchFiles.Count == 0)
                    continue;
                bool bApplied = true;
                foreach (FileStruct oPatch in oBrand.PkPatchFiles.Where(f => f.FileName.EndsWith(".patch", StringComparison.OrdinalIgnoreCase)))
                {
                    string sTarget = oPatch.FileName.Substring(0, oPatch.FileName.Length - ".patch".Length);
                    string sOld = this.RootDirectory + sTarget.Replace("\\pk" + PKVersionToGet + "\\", "\\pk" + oBrand.BinaryDiffVersion + "\\");
                    string sPatch = this.TempDirectory + oPatch.FileName;
                    if (!File.Exists(sOld) || !File.Exists(sPatch))
                    {
                        bApplied = false;
                        break;
                    }
                    File.WriteAllBytes(PrepareTempFileInfo(sTarget).FullName, BinaryDiff.BinaryPatch.Apply(File.ReadAllBytes(sOld), File.ReadAllBytes(sPatch)));
                    File.Delete(sPatch);
                }
                if (bApplied)
                    lstPatched.Add(oBrand.BrandID);
            }
            return lstPatched;
        }

        #endregion

        #region Login

        /// <summary>Signs in to the update service with a session the program already has.</summary>
        public void UseSession(string SessionID, Guid UserID, string Username, string Password)
        {
            this.SessionID = SessionID;
            this.UserID = UserID;
            this.Username = Username;
            this.Password = Password;
            this.oAutoloaderLib.Session_ID = SessionID;
            this.oAutoloaderLib.Username = Username;
            this.oAutoloaderLib.Password = Password;
        }

        #endregion
    }
}
