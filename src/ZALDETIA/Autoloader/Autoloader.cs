using ADODB;
using ZALDETIA.AutoloaderLib;
using ZALDETIA.AutoloaderLib.Shared;
using ZALDETIA.AutoloaderLib.Shared.DatabaseAccessLibrary;
using BinaryDiff;
using Ionic.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace ZALDETIA.Autoloader
{
  public partial class Autoloader
  {
    #region Private Methods

    /// <summary>
    /// Deletes the directory recursively.
    /// </summary>
    /// <param name="directory">The directory.</param>
    private void DeleteDirectoryRecursively(DirectoryInfo directory)
    {
      // Every exception is swallowed, so a locked file leaves the folder partly deleted with no
      // sign to the caller.
      try
      {
        if (directory.Exists)
        {
          // Subfolders are handled first so their read-only files are cleared before the final
          // Delete(true), which fails on read-only files.
          DirectoryInfo[] subDirectories = directory.GetDirectories();

          if (subDirectories.Length != 0)
            foreach (DirectoryInfo subDirectory in subDirectories)
              DeleteDirectoryRecursively(subDirectory);

          FileInfo[] files = directory.GetFiles();

          if (files.Length != 0)
            // Remove the read-only attribute from files
            foreach (FileInfo file in files)
              file.Attributes = FileAttributes.Normal;

          directory.Delete(true);
        }
      }
      catch
      { }
    }

    /// <summary>
    /// Logs the cache validation errors.
    /// </summary>
    /// <param name="cacheValidationErrors">The cache validation errors.</param>
    /// <param name="brandToDownload">Download info for a pk patch (optional)</param>
    /// <param name="fsFile">download info for a file in the filtering rules cache</param>
    private void LogCacheValidationErrors(List<string> cacheValidationErrors, BrandVersion brandToDownload, ZipFileStruct? fsFile)
    {
      // log the errors to the log file
      foreach (string validationError in cacheValidationErrors)
      {
        // One record per error; all of them are sent together after the loop.
        AutoloaderServerSideUpdateRecord record = m_alCacheValidationErrors.GetUpdateRecord(Convert.ToInt32(UpdateTypes.CacheValidation));

        if (brandToDownload != null)
        {
          record.PKBrands = brandToDownload.BrandName;
          record.PKVersion = brandToDownload.PKVersion;
        }
        else if (fsFile != null)
        {
          string type = string.Empty;
          if (fsFile.Value.BasePath.Contains(@"Images\"))
          {
            // 7 is the length of Images\, so only the folder name right after it is kept. Example:
            // BasePath Cache\Images\Logos\2 gives Logos.
            type = fsFile.Value.BasePath.Substring(fsFile.Value.BasePath.IndexOf(@"Images\") + 7);
            if (type.Contains(@"\"))
            {
              type = type.Substring(0, type.IndexOf(@"\"));
            }
          }
          else if(fsFile.Value.BasePath.Contains(@"CentralizedProductFilterRuleVersions\"))
          {
            // BrandID 0 is recorded as MainPK; other IDs use the backend name.
            type = (fsFile.Value.BrandID == 0 ? "MainPK" : oAutoloaderLib.GetBackendNameFromBrandID(Convert.ToInt32(fsFile.Value.BrandID)));
          }
          // With neither argument given, the record keeps no brand or version. With a BasePath
          // matching neither pattern, the brand is an empty string.
          record.RecordBrandProcessed(type);
          record.PKVersion = fsFile.Value.Version;

        }
        m_alCacheValidationErrors.RecordUpdateError(record, validationError);
        this.oAutoloaderLib.PostMessageToLogFile(validationError.Trim(), "Autoloader.CacheValidationError", true);
      }

      // Records are inserted once for the whole batch, then cleared so the next call does not send
      // them again.
      this.oAutoloaderLib.InsertAutoloaderServerSideRecords(m_alCacheValidationErrors);
      m_alCacheValidationErrors.Clear();


    }

    /// <summary>
    /// Creates the back up.
    /// </summary>
    /// <returns></returns>
    private void CreateBackup()
    {
      string sBackUpDestination = this.RootDirectory + Autoloader.BACK_UP_FOLDER_NAME;

      // An old backup must go first, because the copy never overwrites and leftover files would
      // make File.Copy throw.
      if (Directory.Exists(sBackUpDestination))
      {
        this.DeleteRecursiveFolder(sBackUpDestination);
      }

      this.DirectoryCopy(this.RootDirectory, sBackUpDestination);
    }

    /// <summary>
    /// Deletes a given folder.
    /// </summary>
    /// <param name="FolderPath">Folder path to recursively delete.</param>
    private void DeleteRecursiveFolder(string FolderPath)
    {

      // Unlike DeleteDirectoryRecursively, this lets exceptions through. Children go first because
      // Directory.Delete without the recursive flag only removes an empty folder.
      foreach (string sDirectory in Directory.GetDirectories(FolderPath))
      {
        this.DeleteRecursiveFolder(sDirectory);
      }

      foreach (string sFile in Directory.GetFiles(FolderPath))
      {
        // File.Delete fails on read-only files, so attributes are reset first.
        File.SetAttributes(sFile, FileAttributes.Normal);
        File.Delete(sFile);
      }

      Directory.Delete(FolderPath);
    }

    /// <summary>
    /// Recursively copies a directory and its contents to a new location.
    /// This copies everything but Images under pk1.
    /// </summary>
    /// <param name="SourceDirectory">Directory to copy.</param>
    /// <param name="DestinationDirectory">New directory name.</param>
    private void DirectoryCopy(string SourceDirectory, string DestinationDirectory)
    {
      // Skips a whole images folder directly under pp, and any folder whose name ends in images
      // directly under pk1. This happens before the destination is created. Names are compared
      // lower-cased.
      DirectoryInfo dirSrc = new DirectoryInfo(SourceDirectory);

      // don't copy PK Images
      if ((dirSrc.Name.ToLower() == "images" && dirSrc.Parent.Name.ToLower() == "pp") ||
          (dirSrc.Name.ToLower().EndsWith("images") && dirSrc.Parent.Name.ToLower() == "pk1"))
      {
        return;
      }

      if (!Directory.Exists(DestinationDirectory))
      {
        Directory.CreateDirectory(DestinationDirectory);
      }

      // copy files
      foreach (string sFile in Directory.GetFiles(SourceDirectory))
      {
        FileInfo oFileInfo = new FileInfo(sFile);
        // Matches anywhere in the full path, so a file inside a folder whose name contains
        // .donotcopy is skipped too.
        if (!sFile.Contains(".donotcopy"))
        {
          // File.Copy without overwrite throws if the file already exists at the destination.
          File.Copy(sFile, DestinationDirectory + "\\" + oFileInfo.Name);
        }
      }

      // recurse the directory structure
      // safeguard: don't copy any 'images' under PK (for branded installs)
      foreach (string sDirectory in Directory.GetDirectories(SourceDirectory))
      {
        DirectoryInfo oSubDirInfo = new DirectoryInfo(sDirectory);
        // Under pp\pp1, subfolders starting with pk or PK are not copied at all; other casings
        // such as Pk are.
        if (((dirSrc.Name.ToLower() == "pp1") && (dirSrc.Parent.Name.ToLower() == "pp")) &&
            (oSubDirInfo.Name.StartsWith("pk") || oSubDirInfo.Name.StartsWith("PK")))
        {
        }
        else
        {
          // prevent recursion - server is creating backing up application folder - prevent backing up backup folder.
          if (sDirectory != DestinationDirectory)
          {
            // The check above is an exact string comparison. For the backup folder to be excluded,
            // DestinationDirectory must be written the same way Directory.GetDirectories returns
            // it.
            DirectoryCopy(sDirectory, DestinationDirectory + "\\" + oSubDirInfo.Name);
          }
        }
      }
    }

    private List<FileInfoToDelete> GetSpecifiedFilesToDelete()
    {
      // The same path may be added more than once from different sources; the list is not
      // de-duplicated.
      List<FileInfoToDelete> list = new List<FileInfoToDelete>();

      // RemoveFiles.txt in the root lists one path per line, relative to RootDirectory. Blank
      // lines are skipped, and entries that exist neither as a file nor a folder are dropped.
      string sFileName = this.RootDirectory + "\\RemoveFiles.txt";
      if (File.Exists(sFileName))
      {
        var filesToRemove = File.ReadAllLines(sFileName);
        // check to see if any files / directories are on the list to remove, if so add it to the list.
        if (filesToRemove != null && filesToRemove.Length > 0)
        {
          foreach (var fileName in filesToRemove)
          {
            if(!string.IsNullOrEmpty(fileName.Trim()))
            {
              string fileFullName = this.RootDirectory + @"\" + fileName;
              bool? isFile = null;
              if (File.Exists(fileFullName))
              {
                isFile = true;
              }
              else if (Directory.Exists(fileFullName))
              {
                isFile = false;
              }

              if (isFile != null)
              {
                list.Add(new FileInfoToDelete(fileFullName, (bool)isFile));
              }
            }
          }
        }
      }

      if (this.oAutoloaderLib.DeleteObsoleteFiles)
      {
        // add to list any files in the root directory and any of the configurator directories which are on the list of files to delete.
        foreach (var possibleConfiguratorDir in this.GetConfiguratorDirectoriesToDeleteFilesFrom())
        {
          string directory = this.RootDirectory + @"\" + possibleConfiguratorDir;
          if (Directory.Exists(directory))
          {
            // Every name from the shared list is tried in every candidate folder, and only
            // existing files are added.
            foreach(var possibleFile in AutoloaderManifestGeneratorShared.GetConfiguratorFilesToDelete())
            {
              string fileToDelete = directory + "\\" + possibleFile;
              if (File.Exists(fileToDelete))
              {
                list.Add(new FileInfoToDelete(fileToDelete, true));
              }
            }
          }
        }
        foreach (var possibleApplicationFile in this.GetBaseApplicationFilesToDelete())
        {
          string appFile = this.RootDirectory + "\\" + possibleApplicationFile;
          if (File.Exists(appFile))
          {
            list.Add(new FileInfoToDelete(appFile, true));
          }
        }
      }

      if (File.Exists(Path.Combine(this.RootDirectory, Autoloader.LICENSE_ENC)))
      {
        PurgeItems purgeItems = new PurgeItems();
        purgeItems.Load(Path.Combine(this.RootDirectory, Autoloader.LICENSE_ENC));

        foreach (PurgeFile purgeFile in purgeItems.PurgeFiles)
        {
          // remove the beginning BrabeRen\,MasterPoint\,PKTools\ directory, just so we don't have
          // to worry about having to type in the application names in the file to purge.
          if (purgeFile.FilePath.StartsWith(@"BrabeRen\"))
          {
            // Only one leading application folder is stripped, and StartsWith is case-sensitive.
            // Example: BrabeRen\app7\x.dll becomes app7\x.dll.
            purgeFile.FilePath = purgeFile.FilePath.Remove(0, @"BrabeRen\".Length);
          }
          else if (purgeFile.FilePath.StartsWith(@"MasterPoint\"))
          {
            purgeFile.FilePath = purgeFile.FilePath.Remove(0, @"MasterPoint\".Length);
          }
          else if (purgeFile.FilePath.StartsWith(@"PKTools\"))
          {
            purgeFile.FilePath = purgeFile.FilePath.Remove(0, @"PKTools\".Length);
          }

          // A path that was only the prefix is now empty and is skipped, so these entries never
          // name the root itself.
          if (!string.IsNullOrEmpty(purgeFile.FilePath))
          {
            string filePath = Path.Combine(this.RootDirectory, purgeFile.FilePath);
            if (File.Exists(filePath))
            {
              list.Add(new FileInfoToDelete(filePath, true, false));
            }
          }
        }

        foreach (PurgeFolder purgeFolder in purgeItems.PurgeFolders)
        {
          // remove the beginning BrabeRen\,MasterPoint\,PKTools\ directory, just so we don't have
          // to worry about having to type in the application names in the file to purge.
          if (purgeFolder.FolderPath.StartsWith(@"BrabeRen\"))
          {
            purgeFolder.FolderPath = purgeFolder.FolderPath.Remove(0, @"BrabeRen\".Length);
          }
          else if (purgeFolder.FolderPath.StartsWith(@"MasterPoint\"))
          {
            purgeFolder.FolderPath = purgeFolder.FolderPath.Remove(0, @"MasterPoint\".Length);
          }
          else if (purgeFolder.FolderPath.StartsWith(@"PKTools\"))
          {
            purgeFolder.FolderPath = purgeFolder.FolderPath.Remove(0, @"PKTools\".Length);
          }

          if (!string.IsNullOrEmpty(purgeFolder.FolderPath))
          {
            string folderPath = Path.Combine(this.RootDirectory, purgeFolder.FolderPath);
            if (Directory.Exists(folderPath))
            {
              list.Add(new FileInfoToDelete(folderPath, false, false ));
            }
          }
        }

      }

      return list;
    }

    /// <summary>
    /// Yielded paths are relative to RootDirectory, and the empty entry means the root itself.
    /// Example with ConfiguratorVersion 7: root, app, app7, app6, app7\app, app7\app7, app6\app.
    /// With version 6, app6 is yielded twice, so its files are listed twice.
    /// </summary>
    private IEnumerable<string> GetConfiguratorDirectoriesToDeleteFilesFrom()
    {
      yield return string.Empty;
      yield return "app";
      yield return "app" + ConfiguratorVersion;  
      yield return "app6";    // deal with stubs hanging around
      yield return "app" + ConfiguratorVersion + "\\app";
      yield return "app" + ConfiguratorVersion + "\\app" + ConfiguratorVersion;
      yield return "app6" + "\\app";    // deal with mixing 6 files with 7 subdirectory
    }

    private IEnumerable<string> GetBaseApplicationFilesToDelete()
    {
      foreach (string file in new string[] {
                                          "app" + ConfiguratorVersion + @"\help\Configurator.chm",
                                          "app" + ConfiguratorVersion + @"\help\Configurator.chi",
                                          "app" + ConfiguratorVersion + @"\conf_help.dll"})
      {
        yield return file;
      }
    }

    /// <summary>
    /// Initializes the progress bar, given maximum number and dividit number.
    /// </summary>
    /// <param name="MaxValue">The max value.</param>
    /// <param name="DivisionNumber">The division number.</param>
    /// <param name="IsTotal">if set to <c>true</c> [is total].</param>
    /// <param name="ThreadHelper">The thread helper.</param>
    private static void InitializeProgressBar(long MaxValue, int DivisionNumber, bool IsTotal, AutoloaderStatusThreadHelper ThreadHelper)
    {
      long lMax = IsTotal ? ThreadHelper.oTStatus.MaxTotalProgressBarValue : ThreadHelper.oTStatus.MaxProgressBarValue;
      long lDiv;
      // When MaxValue exceeds the bar's configured maximum, the bar keeps that maximum and lDiv
      // becomes the step divisor. Example: configured 1000, MaxValue 50000, DivisionNumber 2 gives
      // lDiv = 50000 / 1000 / 2 + 1 = 26 with integer division. Otherwise the bar maximum becomes
      // MaxValue and lDiv is 1. In the first branch, a configured maximum of 0 or a DivisionNumber
      // of 0 throws DivideByZeroException.
      if (MaxValue > lMax)
      {
        lDiv = (MaxValue / lMax / DivisionNumber) + 1;
      }
      else
      {
        lMax = MaxValue;
        lDiv = 1;
      }

      // Scales both values down by tens until the maximum fits the int casts below.
      while (lMax > Int32.MaxValue)
      {
        lMax /= 10;
        lDiv /= 10;
      }

      object[] tArgs = new object[] { 0, (int)lMax, (int)lDiv };

      // Here's a race condition, setting the progress bar.
      // It's a problem because the progress bar gets changed in (at least) three ways:
      // -- Setting directly, in one of these three functions
      // -- CreateProgressBarsForm() initializes the TotalProgressBar to 0, every time a new file is processed.
      // -- PerformClick() calls MoveProgressBar, which changes the TotalProgressBar by 1
      //
      // This race condition cannot be fixed by "not calling InitializeProgressBar() from two different functions",
      // because ProcessAndUnzipFiles() doesn't know how many files need to be downloaded and unzipped until *after* 
      // DecompileFiles() returns, as DecompileFiles performs the in-memory conversion of a PatchCache file to a ZipCache file.
      // That said, if DecompileFiles were to be called once in the autoloader (before total file count was determined)
      // then that particular race condition could be avoided by placing an if(oTStatus.boolInitialized != true) around it... and 
      // setting it to false when DecompileFiles were first called for a given autoloader run.

      RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, IsTotal ? ThreadHelper.oDSetupSetupTotalProgressBar : ThreadHelper.oDSetupSetupProgressBar, tArgs);

    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Logins the specified username.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <returns></returns>
    public DialogResult DoLogin(string username, string password)
    {
      AutoloaderLogin.Login oAutoloaderLogin = new AutoloaderLogin.Login(this.oAutoloaderLib.DataAccessModule, this.oAutoloaderLib.WebAuthenticationKey);

      if (this.oAutoloaderLib.ApplicationIconActual != null)
      {
        oAutoloaderLogin.Icon = this.oAutoloaderLib.ApplicationIconActual;
      }
      
      // Both credentials given means a silent login with no dialog; otherwise the dialog is shown
      // topmost.
      if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
      {
        oAutoloaderLogin.UserName = username;
        oAutoloaderLogin.Password = password;
        oAutoloaderLogin.InitiateLogin();
      }
      else
      {
        oAutoloaderLogin.TopMost = true;
        // If the dialog is not confirmed, InitiateLogin is skipped and the switch below sees the
        // dialog's own result.
        if (oAutoloaderLogin.ShowDialog() == DialogResult.OK)
        {
          oAutoloaderLogin.InitiateLogin();
        }
      }

      // Copied whatever the outcome.
      this.PasswordExpirationDate = oAutoloaderLogin.PasswordExpirationDate;
      // Only Cancel, OK and No are expected; any other result throws.
      switch (oAutoloaderLogin.DialogResult)
      {
        case DialogResult.Cancel:
          this.oAutoloaderLib.PostMessageToLogFile("Login cancelled by user", "Autoloader.DoLogin", false);
          break;

        case DialogResult.OK:
          this.UserID = oAutoloaderLogin.UserId;
          this.Username = oAutoloaderLogin.UserName;
          this.Password = oAutoloaderLogin.Password;
          this.SessionID = oAutoloaderLogin.SessionId;
          // Machine ID and machine information are gathered only after a successful login.
          this.m_gMachineID = this.oAutoloaderLib.GetMID();
          this.m_oMachineInfo = this.oAutoloaderLib.GetMachineInformation();
          
          // set the session id in the lib use when checking for new files.
          this.oAutoloaderLib.Session_ID = this.SessionID;
          this.oAutoloaderLib.Username = this.Username;
          this.oAutoloaderLib.Password = this.Password;
          this.oAutoloaderLib.Authenticate_Server = this.oAutoloaderLib.Remote_Server1 + oAutoloaderLib.Secure_Service;
          string internalIPAddress = this.oAutoloaderLib.GetInternalIPAddress();
          this.oAutoloaderLib.SendMachineInformation(
            this.SessionID, 
            this.UserID, 
            this.m_gMachineID, 
            this.m_oMachineInfo.MachineName, 
            this.m_oMachineInfo.GetSerialization(),
            internalIPAddress);
          break;
        case DialogResult.No:
          this.oAutoloaderLib.PostMessageToLogFile("Login failed", "Autoloader.DoLogin", false);
          break;

        default:
          throw new Exception("Error occurred during Autoloader login");
      }

      return oAutoloaderLogin.DialogResult;
    }

    /// <summary>
    /// Processes the manifest.
    /// </summary>
    public void ProcessManifest()
    {
      string sManifestFileName = Path.Combine(this.RootDirectory, "AutoloaderManifest.xml");

      if (new FileInfo(sManifestFileName).Exists)
      {
        // 'try' is OK with exception logging here.
        try
        {
          // alFiles is replaced before parsing, so a failed parse leaves it empty rather than
          // holding an earlier list.
          this.alFiles = new FileStructList();
          XmlDocument oManifestXmlDocument = new XmlDocument();
          oManifestXmlDocument.Load(sManifestFileName);
          XmlElement oRoot = oManifestXmlDocument.DocumentElement;

          this.m_bConvertBraberenDB = NeedConvertBraberenDB(oRoot.SelectSingleNode("ConvertBraberenDB"));

          TraverseManifest(oRoot);
        }
        catch (Exception ex)
        {
          oAutoloaderLib.PostMessageToLogFile("Error processing AutoloaderManifest: " + ex.Message, "Autoloader.ProcessManifest", true);
          // Callers get a plain Exception whose message is a fixed token, with the parse error
          // kept as InnerException.
          throw new Exception("ErrorProcessingManifest", ex);
        }
      }
      else
      {
        oAutoloaderLib.PostMessageToLogFile("AutoloaderManifest doesn't exist", "Autoloader.ProcessManifest", true);
        // A missing manifest is an error, not an empty update.
        throw new Exception("ManifestDoesntExist");
      }
    }

    /// <summary>
    /// Only a status attribute equal to open, case-sensitive, turns conversion on. A missing node
    /// or attribute means no conversion.
    /// </summary>
    private bool NeedConvertBraberenDB(XmlNode ConvertBraberenDBNode)
    {
      bool bNeedConvert = false;
      if (ConvertBraberenDBNode != null)
      {
        XmlElement oConvertBraberenDBElement = (XmlElement)ConvertBraberenDBNode;
        foreach (XmlAttribute oAttrib in oConvertBraberenDBElement.Attributes)
        {
          if (oAttrib.Name == "status")
          {
            bNeedConvert = oAttrib.Value == "open";
          }
        }
      }
      return bNeedConvert;
    }

    /// <summary>
    /// Totals the file size.
    /// </summary>
    /// <param name="PKFileList">The PK file list.</param>
    /// <returns></returns>
    public long TotalFileSize(FileStructList PKFileList)
    {
      // Besides returning the total, this adds to m_nTotalChunks and registers buffers on
      // m_oDownloadInfo, and neither is reset here, so calling it twice counts everything twice.
      // The total is mostly a count: each list adds its Count, and each database or update step
      // adds 1. Only the zip downloads at the end add a FileSize. Example: 3 configurator files,
      // 10 entries in PKFileList on the non-cache path and one zip download with FileSize 500 give
      // 513 when nothing else is pending.
      long lTotalFileSize = 0;

      // Configurator files ////////////////////////////////////////////////////
      // configurator
      if (this.alConfigurators.Count > 0)
        lTotalFileSize++;

      // configurator
      if (this.alConfiguratorFiles.Count > 0)
      {
        m_oDownloadInfo.AddBuffer();
        m_nTotalChunks += this.alConfiguratorFiles.Count;
        lTotalFileSize += this.alConfiguratorFiles.Count;
      }

      // PK files /////////////////////////////////////////////////////////////
      if (this.alFiles.Count > 0)
      {
        m_oDownloadInfo.AddBuffer();
        lTotalFileSize += this.alFiles.Count;
      }

      // Cache-only PK updates are sized per PK version from the cached brand data. Every other
      // case counts PKFileList alone.
      if (this.oAutoloaderLib.UsePKPatchFiles && 
          this.oAutoloaderLib.CacheRole == CacheRoles.UpdateFromCacheOnly && 
          this.oAutoloaderLib.CachePKVersionsNeeded != null)
      {
        // Brands are grouped by PK version so ProcessBrandManifests runs once per version. Its
        // manifestList is thrown away. The PkUnzippedFiles, PkFiles and PkPatchFiles counts below
        // are read from the same BrandVersionInfo objects after that call.
        foreach (int pkVersion in this.oAutoloaderLib.CachePKVersionsNeeded.GetPKVersionList())
        {
          BrandVersionList brandVersionList = new BrandVersionList();
          foreach (CachePKVersion pkUpdate in this.oAutoloaderLib.CachePKVersionsNeeded)
          {
            if (pkUpdate.BrandVersionInfo.BrandPKVersion == pkVersion)
            {
              brandVersionList.Add(pkUpdate.BrandVersionInfo);
              brandVersionList.PKVersion = pkVersion;
            }
          }

          if (brandVersionList.Count > 0)
          {
            FileStructList manifestList = new FileStructList();

            this.ProcessBrandManifests(
                                      this.ConfiguratorID,
                                      this.ConfiguratorVersion,
                                      pkVersion,
                                      manifestList,
                                      brandVersionList,
                                      null);

            foreach (CachePKVersion pkUpdate in this.oAutoloaderLib.CachePKVersionsNeeded)
            {
              if (pkUpdate.BrandVersionInfo.BrandPKVersion == pkVersion)
              {
                // Buffers depend on where the PK sits in the cache: a full unzipped cache needs
                // none, a zip cache one, a patch cache two. Any other location adds nothing at
                // all.
                if (pkUpdate.PKLocation == PKCacheLocationType.FullPKCache)
                {
                  m_nTotalChunks += pkUpdate.BrandVersionInfo.PkUnzippedFiles.Count;
                  lTotalFileSize += pkUpdate.BrandVersionInfo.PkUnzippedFiles.Count;
                }
                else if (pkUpdate.PKLocation == PKCacheLocationType.FullPKZipCache)
                {
                  m_nTotalChunks += pkUpdate.BrandVersionInfo.PkFiles.Count;
                  lTotalFileSize += pkUpdate.BrandVersionInfo.PkFiles.Count;
                  m_oDownloadInfo.AddBuffer();
                }
                else if (pkUpdate.PKLocation == PKCacheLocationType.PatchCache)
                {
                  m_nTotalChunks += pkUpdate.BrandVersionInfo.PkPatchFiles.Count;
                  lTotalFileSize += pkUpdate.BrandVersionInfo.PkPatchFiles.Count;
                  m_oDownloadInfo.AddBuffer();
                  m_oDownloadInfo.AddBuffer();
                }
              }
            }
          }
        }
      }
      else
      {
        if (PKFileList.Count > 0)
        {
          m_oDownloadInfo.AddBuffer();
          m_nTotalChunks += PKFileList.Count;
          lTotalFileSize += PKFileList.Count;
          // Patch files take a second buffer, matching the two buffers of the patch cache case
          // above.
          if (this.oAutoloaderLib.UsePKPatchFiles)
          {
            m_oDownloadInfo.AddBuffer();
          }
        }
      }

      // Everything else ////////////////////////////////////////////////////////
      if (this.alDBIntegrationXml.Count > 0)
      {
        m_nTotalChunks += this.alDBIntegrationXml.Count;
        lTotalFileSize += this.alDBIntegrationXml.Count;
      }

      // A buffer is reserved whenever the array exists, even if no database in it has
      // DownloadNewDB set.
      if (arDBIntegration != null)
      {
        m_oDownloadInfo.AddBuffer();

        foreach (DBStruct arIntegrationDatabase in arDBIntegration)
        {
          if (arIntegrationDatabase.DownloadNewDB)
          {
            m_nTotalChunks++;
            lTotalFileSize++;
          }
        }
      }

      if (BrandedDatabases != null)
      {
        m_oDownloadInfo.AddBuffer();

        foreach (DBStruct arIntegrationDatabase in BrandedDatabases)
        {
          if (arIntegrationDatabase.DownloadNewDB)
          {
            m_nTotalChunks++;
            lTotalFileSize++;
          }
        }
      }

      if (this.BrandedDatabasesXml.Count > 0)
      {
        m_nTotalChunks += this.BrandedDatabasesXml.Count;
        lTotalFileSize += this.BrandedDatabasesXml.Count;
      }

      // Every SQL-to-Access database counts, with no DownloadNewDB check.
      if (this.SqlToAccessDatabases != null)
      {
        m_oDownloadInfo.AddBuffer();
        foreach (DBStruct dbStruct in this.SqlToAccessDatabases)
        {
          m_nTotalChunks++;
          lTotalFileSize++;
        }
      }

      if (this.IsUpdateBraberenDB)
      {
        // Below BRABEREN_VERSION the database is rebuilt as one chunk. Otherwise each update
        // set adds a buffer and 1 to the total, but no chunk.
        if (m_iSetZeroLocalVersion < BRABEREN_VERSION)
        {
          // need to re-create the database - process it as one chunk
          m_nTotalChunks++;
          lTotalFileSize++;
        }
        else if (m_oBraberenDatabaseUpdateSets != null)
        {
          foreach (VersionsSet vsSet in m_oBraberenDatabaseUpdateSets)
          {
            m_oDownloadInfo.AddBuffer();
            lTotalFileSize++;
          }
        }
      }

      if (m_oPKVendorClientsDBUpdateInformation != null)
      {
        // Vendor databases marked for deletion add nothing. Each update set of the others adds a
        // buffer and 1 to the total, but no chunk.
        foreach (PKVendorAutoloaderInformation pkvendorAutoloaderInfo in m_oPKVendorClientsDBUpdateInformation)
        {
          // note: the update sets are now a processed in one chunk an instructions file for total progress bar moving purposes
          if (!pkvendorAutoloaderInfo.DeleteLocalPKVendorClientsDB)
          {
            foreach (VersionsSet vsSet in pkvendorAutoloaderInfo.LocalDBVersionInformation)
            {
              m_oDownloadInfo.AddBuffer();
              lTotalFileSize++;
            }
          }
        }
      }

      if (this.bUpdateReportingDB)
      {
        m_nTotalChunks++;
        lTotalFileSize++;
      }

      if (this.m_bConvertBraberenDB)
      {
        m_nTotalChunks++;
        lTotalFileSize++;
      }

      // add the additional files ( like integration images and scripts ) that aren't branded database integration.
      foreach (FileStructList list in this.m_alAdditionalDownloads)
      {
        // Only ChunkedNZipped lists are counted; other download types add nothing here.
        if (list.Count > 0 && list.DownloadType == DownloadType.ChunkedNZipped)
        {
          m_oDownloadInfo.AddBuffer();
          m_nTotalChunks += list.Count;
          lTotalFileSize += list.Count;
        }
      }

      // add the additional files ( like integration images ) that AREN'T needed by all brands,
      // so they are in seperate file lists for each brand.
      foreach (FileStructList list in this.m_alAdditionalBrandedDatabaseDownloads)
      {
        if (list.Count > 0 && list.DownloadType == DownloadType.ChunkedNZipped)
        {
          m_oDownloadInfo.AddBuffer();
          m_nTotalChunks += list.Count;
          lTotalFileSize += list.Count;
        }
      }

      // add the chunked zip downloads ( i.e. data.zip containing pk files and solutiondata.zip containing solutions, bundles, ... ) to the total progress bar
      foreach (ZipFileStruct zipFileStruct in this.m_alZipFileDownloads)
      {
        m_oDownloadInfo.AddBuffer();
        // Chunks and total part ways here: the chunk count grows by FileChunk while the total
        // grows by FileSize.
        m_nTotalChunks += zipFileStruct.FileChunk;
        lTotalFileSize += zipFileStruct.FileSize;
      }
      
      // new for Centralized product filter rule cache - add chunked downloads to the total progress bar.
      foreach (ZipFileStruct zipFileStruct in this.m_alCentralizedFilteringRuleDownloads)
      {
        m_oDownloadInfo.AddBuffer();
        m_nTotalChunks += zipFileStruct.FileChunk;
        lTotalFileSize += zipFileStruct.FileSize;
      }
      

      return lTotalFileSize;
    }

    /// <summary>
    /// Writes the overview.
    /// </summary>
    public void WriteOverview()
    {
      if (this.m_bConvertBraberenDB)
      {
        this.oAutoloaderLib.PostMessageToLogFile("Manifest says braberen database needs to be converted", "Autoloader.WriteOverview", false);
      }

      if (this.bUpdateConfigurator)
      {
        this.oAutoloaderLib.PostMessageToLogFile("Manifest says Configurator needs to be updated", "Autoloader.WriteOverview", false);
      }

      if (this.bUpdatePK)
      {
        this.oAutoloaderLib.PostMessageToLogFile("Manifest says Product Knowledge needs to be updated", "Autoloader.WriteOverview", false);
      }

      if (this.IsUpdateBraberenDB)
      {
        this.oAutoloaderLib.PostMessageToLogFile("Manifest says Braberen local DB schema needs to be updated", "Autoloader.WriteOverview", false);
      }

      if (m_oPKVendorClientsDBUpdateInformation != null)
      {
        foreach (PKVendorAutoloaderInformation pkvendorAutoloaderInfo in m_oPKVendorClientsDBUpdateInformation)
        {
          this.oAutoloaderLib.PostMessageToLogFile("Manifest says the " + pkvendorAutoloaderInfo.PKVendorInfoFromWebServices.BackendName +
            " PK vendor client mdb needs to be " + (pkvendorAutoloaderInfo.DeleteLocalPKVendorClientsDB ? "deleted" : "updated"), "Autoloader.WriteOverview", false);
        }
      }

      if (this.bUpdateReportingDB)
      {
        this.oAutoloaderLib.PostMessageToLogFile("Manifest says Reporting DB needs to be updated", "Autoloader.WriteOverview", false);
      }

      if (this.alConfigurators.Count > 0)
      {
        this.oAutoloaderLib.PostMessageToLogFile("Manifest says Configurators table in Braberen local DB needs to be updated", "Autoloader.WriteOverview", false);
      }

      // Integration is logged only when the flag is set, the array is non-empty and there is at
      // least one XML file. Branded databases below follow the same rule.
      if (this.bUpdateDBIntegration && this.arDBIntegration != null && arDBIntegration.Length != 0 && this.alDBIntegrationXml.Count > 0)
      {
        StringBuilder sb = new StringBuilder();

        sb.Append("Databases need to be integrated: ");

        foreach (DBStruct dbs in this.arDBIntegration)
        {
          sb.Append(dbs.DBName + " -> ");

          foreach (DBTable dbt in dbs.alTables)
          {
            sb.Append(dbt.TableName + ": ");

            foreach (string xml in dbt.alXMLFiles)
            {
              sb.Append(xml + "; ");
            }
          }
        }

        this.oAutoloaderLib.PostMessageToLogFile(sb.ToString(), "Autoloader.WriteOverview", false);
      }

      if (this.bUpdateBrandedDatabases &&
        this.BrandedDatabases != null &&
        this.BrandedDatabases.Length != 0 &&
        this.BrandedDatabasesXml.Count > 0)
      {
        StringBuilder sb = new StringBuilder();

        sb.Append("Branded databases need to be integrated: ");

        foreach (DBStruct dbs in this.BrandedDatabases)
        {
          sb.Append(dbs.DBName + " -> ");

          foreach (DBTable dbt in dbs.alTables)
          {
            sb.Append(dbt.TableName + ": ");

            foreach (string xml in dbt.alXMLFiles)
            {
              sb.Append(xml + "; ");
            }
          }
        }

        this.oAutoloaderLib.PostMessageToLogFile(sb.ToString(), "Autoloader.WriteOverview", false);
      }

      if (this.bUpdateSqlToAccessDatabases && this.SqlToAccessDatabases != null && this.SqlToAccessDatabases.Length != 0)
      {
        StringBuilder sb = new StringBuilder();

        // Only database and table names are logged for these.
        sb.Append("SQL To Access databases need to be acquired: ");

        foreach (DBStruct dbs in this.SqlToAccessDatabases)
        {
          sb.Append(dbs.DBName + " -> ");

          foreach (DBTable dbt in dbs.alTables)
          {
            sb.Append(dbt.TableName + ": ");
          }
        }

        this.oAutoloaderLib.PostMessageToLogFile(sb.ToString(), "Autoloader.WriteOverview", false);
      }

      if (this.alFiles.Count > 0)
      {
        StringBuilder sb = new StringBuilder();

        sb.Append("New files available: ");

        foreach (FileStruct file in this.alFiles)
        {
          sb.Append(file.FileName + " ");
        }

        this.oAutoloaderLib.PostMessageToLogFile(sb.ToString(), "Autoloader.WriteOverview", false);
      }

      if (this.m_bUpdateApplicationInstalls && this.m_lApplicationInstalls != null && this.m_lApplicationInstalls.Count > 0)
      {
        StringBuilder sb = new StringBuilder();

        sb.Append("Application installs are needed: ");

        foreach (ApplicationInstall app in this.m_lApplicationInstalls)
        {
          sb.Append("'" + app.FileName + "' ");
        }

        this.oAutoloaderLib.PostMessageToLogFile(sb.ToString(), "Autoloader.WriteOverview", false);
      }
    }

    /// <summary>
    /// Checks the configurator or pk update.
    /// </summary>
    /// <param name="newWay">if set to <c>true</c> only zipped PK manifests are used.</param>
    /// <param name="IsPKUpdate">if set to <c>true</c> [is PK update].</param>
    /// <param name="MostRecentPKFiles">The most recent PK files.</param>
    /// <param name="MostRecentPKBrandVersions">The most recent pk brand versions.</param>
    /// <param name="MostRecentPKMissingBrands">Lists all brands that have PK versions that don't exist.</param>
    /// <param name="updateInfoPassed">Set to <c>false</c> when the update information could not be obtained.</param>
    /// <returns></returns>
    public bool CheckConfiguratorOrPKUpdate(bool newWay, bool IsPKUpdate, FileStructList MostRecentPKFiles, out BrandVersionList MostRecentPKBrandVersions, out BrandVersionList MostRecentPKMissingBrands, ref bool updateInfoPassed)
    {
      string sConfiguratorManifest;
      string sPKManifest;
      string sManifestDetail;
      // Both out lists stay null when the first lookup fails.
      MostRecentPKBrandVersions = null;
      MostRecentPKMissingBrands = null;

      sConfiguratorManifest = string.Empty;
      sPKManifest = string.Empty;
      sManifestDetail = string.Empty;
      // Starts true on every call and is set to false when the version or manifest lookups fail.
      updateInfoPassed = true;

      bool bTracker;

      // get real pkVersion
      bTracker = this.oAutoloaderLib.GetMostRecentPKVer(ref this.PKVersion, this.UserID);

      // secondary updates are configurator plus PK
      if (bTracker && IsPKUpdate)
      {
        // The configurator version and PK details are filled in only for PK updates.
        bTracker = this.oAutoloaderLib.GetConfiguratorVersionID(
        ref this.ConfiguratorVersionID,
        ref this.ConfiguratorPath,
        this.ConfiguratorID,
        this.ConfiguratorVersion,
        this.PKVersion,
        ref this.LocalDataAccessType,
        ref this.PKType,
        ref this.IncrementalPKType,
        ref this.m_oPKDLLInfo,
        ref this.m_sPKDLLListXML,
        ref this.CompiledDLLType,
        ref this.m_lPKDependencies,
        ref this.m_dtPKReleaseDate);
      }


      if (!bTracker)
      {
        updateInfoPassed = false;

        sManifestDetail = IsPKUpdate ? "Failed to add product knowledge files to list of updates" : "Failed to add configurator files to list of updates";
      }
      else
      {
        // get any brands we want to check out of the database and check for PK files of that version
        MostRecentPKBrandVersions = new BrandVersionList();
        bTracker = this.oAutoloaderLib.GetBrandVersions(
                                                       ref MostRecentPKBrandVersions,
                                                       this.ConfiguratorID,
                                                       this.PKVersion,
                                                       this.UserID);

        // This failure returns false but leaves updateInfoPassed true.
        if (!bTracker)
        {
          sManifestDetail = "Failed to get pk version information from the server.";
        }
        else
        {
          // Its return value is not used; it only fills MostRecentPKMissingBrands. After it, the
          // full PK manifest is used when there are no brands to check. The exception is cache
          // role UpdateFromServerAndPopulateFullCache, which still takes the brand path with an
          // empty list.
          oAutoloaderLib.IsPKExist(
                                           this.ConfiguratorPath,
                                           this.PKVersion,
                                           MostRecentPKBrandVersions,
                                           out MostRecentPKMissingBrands);

          // if we have no brands to check for or our installedPKVersion ends up being higher
          // install the full manifest.


          // also forget about brands in this instance because this server doesn't support the brand
          // process.
          if (MostRecentPKBrandVersions == null || (MostRecentPKBrandVersions.Count == 0 && oAutoloaderLib.CacheRole != CacheRoles.UpdateFromServerAndPopulateFullCache))
          {
            // only use zipped PK manifests
            if (newWay)
            {
              string pkPath = @"\Braberen\" + ConfiguratorPath;

              bTracker = this.oAutoloaderLib.GetZippedPKManifest(
                                                                ref sPKManifest,
                                                                this.ConfiguratorVersion,
                                                                this.PKVersion,
                                                                pkPath);
            }
            else
            {
              // if we're not just doing pk updates
              if (!IsPKUpdate)
                bTracker = this.oAutoloaderLib.GetConfiguratorManifest(
                                                                      ref sConfiguratorManifest,
                                                                      ref this.ConfiguratorPath,
                                                                      ref this.ConfiguratorVersionID,
                                                                      this.ConfiguratorID.ToString(),
                                                                      this.ConfiguratorVersion,
                                                                      this.PKVersion);

              // always get PK
              bTracker = bTracker & this.oAutoloaderLib.GetPKManifest(
                                                                      ref sPKManifest,
                                                                      this.ConfiguratorVersion,
                                                                      this.PKVersion);
            }

            // The PK manifest fetch above uses &, which does not short-circuit, so it runs even
            // when the configurator manifest failed. bTracker is true only if every fetch made on
            // this path succeeded.
            if (bTracker)
            {
              if (!IsPKUpdate)
                ProcessSecondaryManifest(sConfiguratorManifest, this.alConfiguratorFiles);

              ProcessSecondaryManifest(sPKManifest, MostRecentPKFiles);
            }
          }
          else
          {
            // brand manifests
            bTracker = ProcessBrandManifests(
                                            ConfiguratorID,
                                            ConfiguratorVersion,
                                            PKVersion,
                                            MostRecentPKFiles,
                                            MostRecentPKBrandVersions,
                                            MostRecentPKMissingBrands);
          }

          // Manifests are written only on success, and ConfiguratorManifest.xml only when this is
          // not a PK update.
          if (bTracker)
          {
            if (!IsPKUpdate)
              SaveSecondaryManifest("ConfiguratorManifest.xml", this.alConfiguratorFiles);

            SaveSecondaryManifest("PKManifest.xml", MostRecentPKFiles);

            sManifestDetail = IsPKUpdate ? "Successfully added product knowledge files to list of updates" : "Successfully added configurator files and pk files to list of updates";
          }
          else
          {
            updateInfoPassed = false;
            // Example: PKVersion 42 logs "Failed to get manifest42.xml from server".
            sManifestDetail = IsPKUpdate ? "Failed to get manifest" + this.PKVersion + ".xml from server" : "Failed to get Configurator and Product Knowledge manifest";
          }
        }

      }

      this.oAutoloaderLib.PostMessageToLogFile(sManifestDetail, "Autoloader.CheckConfiguratorOrPKUpdate", false);
      return bTracker;
    }

    #endregion
  }
}
