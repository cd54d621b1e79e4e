/*
 * Downloads data for the autoloader in numbered chunks and copies application and PK files into a
 * temporary directory, reporting progress to a threaded UI through delegates. The two
 * SQL-to-Access methods follow the same path. They work out a chunk count, optionally take a data
 * cache lock through oAutoloaderLib, and fetch chunks 1 through that count. Each chunk goes to an
 * optional file stream and, in one cache mode, into the cache; a finally block then closes the
 * stream and releases the lock. Instance state is shared across calls: m_sCacheLock holds the lock
 * taken by a download until its finally block clears it, and m_oDownloadInfo accumulates timing
 * and size totals. GetPKFiles orders its passes so that manual lists run before chunked downloads
 * and patch passes run before regular passes, with later passes skipping brands an earlier one
 * handled.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Web;
using System.Windows.Forms;
using ADODB;
using Ionic.Zip;
using ZALDETIA.AutoloaderLib;
using ZALDETIA.Autoloader.Shared;
using ZALDETIA.Autoloader.Configurator;
using System.Security.Principal;

namespace ZALDETIA.Autoloader
{   
    public partial class Autoloader
    {
        /// <summary>
        /// Wrapper method to spawn thread to get SQL to Access incremental update file chunks
        /// and system tables if needed
        /// </summary>
        /// <param name="ThreadHelper"></param>
        /// <returns></returns>
        private AutoloaderReturnCode GetSqlToAccessIncrementalUpdateChunkedNZipped(AutoloaderStatusThreadHelper ThreadHelper, ref FileStream fileStream, SqlToAccessIncrementalUpdate IncrementalUpdate, string DatabaseName, string TableName,
            bool IsInternalUser, Guid FilterRecord, int Version, bool startTimer, bool AllowDataCache)
        {
            // Returns Success, Canceled or SystemError. The chunk count comes from
            // IncrementalUpdate.ChunkCount rather than a server query, and chunks are requested by
            // IncrementalUpdate.UpdateID. iChunkCount starts at 1 because chunks are numbered from
            // 1 up to and including iMaxChunks; it also tells the catch block which chunk was in
            // progress.
            int iChunkCount = 1;
            int iMaxChunks = 0;
            // Starts as Success and is replaced only when bSuccess ends false, so a ChunkCount of
            // 0 skips the loop and still reports Success.
            AutoloaderReturnCode returnCode = AutoloaderReturnCode.Success;
            bool bSuccess = true;
            string sDataCacheFolderPath = string.Empty;
            string sDataCacheZipBaseName = string.Empty;
            bool bDownloadFromDataCache = false;
            bool bDownloadFromIndCache = false;
            bool bDownloadedFromDS = false;
            // Used in the progress display and in log messages. It takes the version from
            // IncrementalUpdate.Version, while the cache folder below uses the Version parameter.
            string sFileAndVersion = String.Concat(DatabaseName, ".", TableName, " Filter: ", FilterRecord.ToString(), " Version: ", IncrementalUpdate.Version);

            try
            {
                iMaxChunks = IncrementalUpdate.ChunkCount;
                
                RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetFileName, sFileAndVersion);
                // The progress bar is sized to the chunk count, so each successful chunk advances
                // it by one step through oDUpdateProgressBar.
                InitializeProgressBar(iMaxChunks, 1, false, ThreadHelper );

                // create the destination file that we are going to write each chunk
                byte[] baChunk = null;

                // The cache is consulted only when the caller allows it and oAutoloaderLib has it
                // enabled. Otherwise both cache flags stay false, sChunkPath stays empty and every
                // chunk is fetched without a cache path.
                if (AllowDataCache && oAutoloaderLib.DataCacheEnabled)
                {
                    string sDownloadFromVersion = string.Empty;
                    string sDownloadFromChunk = string.Empty;

                    // create path for data cache updates

                    sDataCacheFolderPath = @"\Braberen\" + (String.IsNullOrEmpty(DatabaseName) ? String.Empty : DatabaseName + ".mdb\\") +
                        (IsInternalUser ? "Internal" : "External") + "\\" + (String.IsNullOrEmpty(TableName) ? String.Empty : TableName + "\\") + FilterRecord.ToString() + "\\" + Version.ToString();

                    // Cache paths are built under a fixed root from the database, user type,
                    // table, filter and version, leaving out empty database or table segments. For
                    // example, DatabaseName "Sales", an external user, TableName "Orders", filter
                    // G and Version 7 give the folder ending in Sales.mdb\External\Orders\G\7.
                    // With this base name, chunk 3 is that folder plus "7.zip.3".
                    sDataCacheZipBaseName = Version.ToString() + ".zip.";

                    // check for existing data cache

                    List<string> alCacheValidationErrors = new List<string>();

                    // The chunk string is checked first, so it wins if both come back filled. It
                    // selects write-through mode, where each freshly fetched chunk is also saved
                    // into the cache. The version string selects reading mode, where each chunk
                    // request is given the exact cached file path. The chosen string is stored in
                    // m_sCacheLock so the finally block can release it.
                    if (oAutoloaderLib.GetCacheLock(ThreadHelper, ref sDownloadFromVersion, ref sDownloadFromChunk, sDataCacheFolderPath, sDataCacheZipBaseName, iMaxChunks,
                            IncrementalUpdate.Version.ToString(), null, ref alCacheValidationErrors))
                    {
                        if (!(String.IsNullOrEmpty(sDownloadFromChunk)))
                        {
                            bDownloadFromDataCache = true;
                            m_sCacheLock = sDownloadFromChunk;
                        }
                        else if (!(String.IsNullOrEmpty(sDownloadFromVersion)))
                        {
                            bDownloadFromIndCache = true;
                            m_sCacheLock = sDownloadFromVersion;
                        }
                    }

                    // Validation problems are logged whether or not the lock was obtained, and
                    // they do not stop the download.
                    if (alCacheValidationErrors.Count > 0)
                    {
                        LogCacheValidationErrors(alCacheValidationErrors, null, null);
                    }
                }

                // Set by each chunk request to where that chunk came from. After the loop it holds
                // the source of the last chunk requested and appears in the log messages.
                DownloadSources filesDownloadedFrom = DownloadSources.None;

                string sChunkPath = string.Empty;

                // With ChunkCount 3 this requests chunks 1, 2 and 3 in that order, stopping early
                // at the first failure.
                while (bSuccess && iChunkCount <= iMaxChunks)
                {
                    // Returning here still runs the finally block, so the file stream is closed
                    // and any cache lock released before Canceled reaches the caller.
                    if (ThreadHelper.oThreadedUI.Canceled)
                        return AutoloaderReturnCode.Canceled;

                    // if using individual cache version, we need to know exact name of file
                    sChunkPath = string.Empty;

                    // Reset on each pass so that only reading mode passes a path to the fetch. In
                    // write-through mode the path is rebuilt after the fetch and used only to
                    // write the cache.
                    if (bDownloadFromIndCache)
                    {
                        sChunkPath = System.IO.Path.Combine(sDataCacheFolderPath, sDataCacheZipBaseName + iChunkCount.ToString());
                    }

                    // tell counter to start counting...this is measuring
                    if (startTimer)
                    {
                        // Timing is per chunk. StartTimer here and StopTimer with the chunk size
                        // after the fetch let m_oDownloadInfo compute the rate and time left that
                        // are shown later.
                        m_oDownloadInfo.StartTimer();
                    }

                    // get a chunk from SQL
                    bSuccess &= (oAutoloaderLib.GetSqlToAccessIncrementalUpdateChunkedNZipped(ref baChunk, IncrementalUpdate.UpdateID, iChunkCount, sChunkPath, ref bDownloadedFromDS, IncrementalUpdate.Base64, out filesDownloadedFrom ));

                    // baChunk is passed by ref and reused across passes, holding the bytes of the
                    // chunk just fetched. bDownloadedFromDS is also set by the fetch and decides
                    // which total the size is added to.
                    if (bSuccess)
                    {
                        // take the chunk and write it to the file
                        double dChunkSizeBits = (baChunk.Length / 1024.0);

                        // record how long it took to get the chunk 
                        if (startTimer)
                        {
                            // The recorded size is bytes divided by 1024.0, so a 2048-byte chunk
                            // records 2.0.
                            m_oDownloadInfo.StopTimer(dChunkSizeBits);
                        }

                        // add size of this chunk to the value of 
                        // the total amount of data downloaded
                        m_oDownloadInfo.AddToTotalFilesKB(bDownloadedFromDS, dChunkSizeBits);

                        // In write-through mode each chunk is saved as soon as it is fetched, so a
                        // failure partway through leaves the earlier chunks in the cache. The
                        // version file is updated only after all chunks succeed.
                        if (bDownloadFromDataCache)
                        {
                            sChunkPath = System.IO.Path.Combine(sDataCacheFolderPath, sDataCacheZipBaseName + iChunkCount.ToString());
                            oAutoloaderLib.WriteFileToCache(sChunkPath, baChunk);
                        }

                        // Chunks are appended in order to the caller's stream, which must already
                        // be open for writing. A null stream means chunks are only counted and, in
                        // write-through mode, cached. Flushing after every chunk keeps the file on
                        // disk current.
                        if (fileStream != null)
                        {
                            fileStream.Write(baChunk, 0, baChunk.Length);
                            fileStream.Flush();
                        }

                        // update the progress
                        RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDUpdateProgressBar, null);

                        // Percentage, time left and transfer rate come from m_oDownloadInfo, so
                        // they are refreshed only when timing is on. The rate is shown with two
                        // decimals.
                        if (startTimer)
                        {
                            RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetPercentCompleted, m_oDownloadInfo.PercentCompleted.ToString());
                            RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetEstTimeLeft, m_oDownloadInfo.EstTimeLeft);
                            RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetTransferRate, m_oDownloadInfo.CurrentAvgTransferRate.ToString("f2"));
                        }

                        iChunkCount++;
                    }
                    else
                    {
                        // Closes the timing interval for the failed chunk with a size of zero
                        // before logging.
                        m_oDownloadInfo.StopTimer(0);
                        oAutoloaderLib.PostMessageToLogFile("Failed getting chunk " + iChunkCount + " for file " + sFileAndVersion + ".[Download Source: " + 
                            filesDownloadedFrom.ToString() + "]", "Autoloader.GetSqlToAccessFileChunkedNZipped", true);
                        break;
                    }
                }

                // Reaching here with bSuccess true means every chunk from 1 to iMaxChunks was
                // fetched and written.
                if (bSuccess)
                {
                    oAutoloaderLib.PostMessageToLogFile("Updating SQL To Access incremental update " + IncrementalUpdate.UpdateID + " for Database Name: " + DatabaseName + " Table Name: " + TableName +
                            " Filter Record: " + FilterRecord.ToString() + ".[Download Source: " + filesDownloadedFrom.ToString() + "]", 
                        "Autoloader.GetSqlToAccessIncrementalUpdateChunkedNZipped", false);

                    if (bDownloadFromDataCache)
                    {
                        // Records IncrementalUpdate.Version in the cache folder, only in
                        // write-through mode and only after all chunks were stored.
                        oAutoloaderLib.UpdateVersionFile(sDataCacheFolderPath, IncrementalUpdate.Version.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from writing the stream or the cache, turns the
                // call into SystemError; iChunkCount names the chunk being worked on.
                oAutoloaderLib.PostMessageToLogFile("An exception has occurred when getting chunk " + iChunkCount + " for file " + sFileAndVersion + ": " + ex.Message, 
                    "Autoloader.GetSqlToAccessIncrementalUpdateChunkedNZipped", true);
                bSuccess = false;
            }
            finally
            {
                // The caller's stream is closed on every exit path, including cancel and failure,
                // so it cannot be written to after this call returns.
                if (fileStream != null)
                {
                    fileStream.Close();
                }

                // need to give up data cache lock since we are done with it
                if (m_sCacheLock != null && m_sCacheLock.Length > 0)
                {
                    // Releases whichever lock string was stored and clears the field so a later
                    // call does not release it again. It then re-enables the cancel button on the
                    // UI.
                    oAutoloaderLib.RemoveLock(m_sCacheLock);
                    m_sCacheLock = string.Empty;

                    RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDEnableCancelBtn, null);
                }
            }

            // Every failure path, including the exception handler, leaves bSuccess false and maps
            // to SystemError.
            if (!bSuccess)
                returnCode = AutoloaderReturnCode.SystemError;

            return returnCode;
        }

        /// <summary>
        /// Wrapper method to spawn thread to get SQL to Access file or table chunks
        /// and system tables if needed
        /// </summary>
        /// <param name="ThreadHelper"></param>
        /// <returns></returns>
        private AutoloaderReturnCode GetSqlToAccessFileChunkedNZipped(AutoloaderStatusThreadHelper ThreadHelper, ref FileStream fileStream, string DatabaseName, string TableName,
            bool IsInternalUser, Guid FilterRecord, string Version, bool startTimer, bool AllowDataCache, out DownloadSources DownloadSource)
        {
            // The out parameter must be set on every path, so it starts as None. Each chunk
            // request then overwrites it, leaving the source of the last chunk requested.
            DownloadSource = DownloadSources.None;

            int iChunkCount = 1;
            int iMaxChunks = 0;
            // Starts as SystemError, but the chunk count query replaces it. If that query fails,
            // its code is returned unchanged, because bSuccess stays true and the loop never runs.
            AutoloaderReturnCode returnCode = AutoloaderReturnCode.SystemError;
            bool bSuccess = true;
            string sDataCacheFolderPath = string.Empty;
            string sDataCacheZipBaseName = string.Empty;
            bool bDownloadFromDataCache = false;
            bool bDownloadFromIndCache = false;
            bool bDownloadedFromDS = false;
            string sFileAndVersion = DatabaseName + "." + TableName + " Filter: " + FilterRecord.ToString() + " Version: " + Version;

            try
            {
                bool bCurrentVersionFound = false;
                // The query supplies the number of chunks and whether Version is the current one;
                // bCurrentVersionFound is then passed to every chunk request.
                returnCode = oAutoloaderLib.GetTotalFileChunkForSQLToAccess(ref iMaxChunks, DatabaseName, TableName, IsInternalUser, FilterRecord, Version, out bCurrentVersionFound);

                if (returnCode == AutoloaderReturnCode.Success)
                {
                    RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetFileName, sFileAndVersion);
                    InitializeProgressBar(iMaxChunks, 1, false, ThreadHelper );

                    // create the destination file that we are going to write each chunk
                    byte[] baChunk = null;

                    // Cache selection works as in the incremental download, except that the folder
                    // has no version segment and the chunk base name comes from the database and
                    // table names.
                    if (AllowDataCache && oAutoloaderLib.DataCacheEnabled)
                    {
                        string sDownloadFromVersion = string.Empty;
                        string sDownloadFromChunk = string.Empty;

                        // create path for data cache updates

                        sDataCacheFolderPath = @"\Braberen\" + (String.IsNullOrEmpty(DatabaseName) ? String.Empty : DatabaseName + ".mdb\\") +
                            (IsInternalUser ? "Internal" : "External") + "\\" + (String.IsNullOrEmpty(TableName) ? String.Empty : TableName + "\\") + FilterRecord.ToString();

                        // For DatabaseName "Sales" and TableName "Orders" the base is
                        // "Sales.Orders.zip.", so chunk 2 is "Sales.Orders.zip.2". An empty
                        // TableName gives "Sales.zip.2", and a null DatabaseName gives an empty
                        // prefix.
                        sDataCacheZipBaseName = ((DatabaseName == null) ? String.Empty : DatabaseName) + ((String.IsNullOrEmpty(TableName)) ? String.Empty : "." + TableName) + ".zip.";

                        // check for existing data cache

                        List<string> alCacheValidationErrors = new List<string>();

                        // Version is passed as the version to check the cache against. As above,
                        // the chunk string is checked first, and the chosen string goes into
                        // m_sCacheLock for the finally block.
                        if (oAutoloaderLib.GetCacheLock(ThreadHelper, ref sDownloadFromVersion, ref sDownloadFromChunk, sDataCacheFolderPath, sDataCacheZipBaseName, iMaxChunks,
                                Version, null, ref alCacheValidationErrors))
                        {
                            if (!(String.IsNullOrEmpty(sDownloadFromChunk)))
                            {
                                bDownloadFromDataCache = true;
                                m_sCacheLock = sDownloadFromChunk;
                            }
                            else if (!(String.IsNullOrEmpty(sDownloadFromVersion)))
                            {
                                bDownloadFromIndCache = true;
                                m_sCacheLock = sDownloadFromVersion;
                            }
                        }

                        if (alCacheValidationErrors.Count > 0)
                        {
                            LogCacheValidationErrors(alCacheValidationErrors, null, null);
                        }
                    }

                    string sChunkPath = string.Empty;

                    // Requests chunks 1..iMaxChunks in order and stops at the first failure. A
                    // count of 0 skips the loop and returns the code from the count query.
                    while (bSuccess && iChunkCount <= iMaxChunks)
                    {
                        // Cancel returns through the finally block, which closes the stream and
                        // releases the lock.
                        if (ThreadHelper.oThreadedUI.Canceled)
                            return AutoloaderReturnCode.Canceled;

                        // if using individual cache version, we need to know exact name of file
                        sChunkPath = string.Empty;

                        if (bDownloadFromIndCache)
                        {
                            sChunkPath = System.IO.Path.Combine(sDataCacheFolderPath, sDataCacheZipBaseName + iChunkCount.ToString());
                        }

                        // tell counter to start counting...this is measuring
                        if (startTimer)
                        {
                            m_oDownloadInfo.StartTimer();
                        }

                        // get a chunk from SQL
                        bSuccess &= (oAutoloaderLib.GetSqlToAccessChunkedNZipped(ref baChunk, DatabaseName, TableName, FilterRecord, IsInternalUser, Version, iChunkCount, sChunkPath, ref bDownloadedFromDS, bCurrentVersionFound, out DownloadSource ));

                        // Chunks here are requested by database, table, filter, user type and
                        // version rather than by an update ID.
                        if (bSuccess)
                        {
                            // take the chunk and write it to the file
                            double dChunkSizeBits = (baChunk.Length / 1024.0);

                            // record how long it took to get the chunk 
                            if (startTimer)
                            {
                                // The recorded size is in kilobytes, so a 1536-byte chunk records
                                // 1.5.
                                m_oDownloadInfo.StopTimer(dChunkSizeBits);
                            }

                            // add size of this chunk to the value of 
                            // the total amount of data downloaded
                            m_oDownloadInfo.AddToTotalFilesKB(bDownloadedFromDS, dChunkSizeBits);

                            // In write-through mode each chunk is stored in the cache as soon as
                            // it arrives, using the name built from the base name and chunk
                            // number.
                            if (bDownloadFromDataCache)
                            {
                                sChunkPath = System.IO.Path.Combine(sDataCacheFolderPath, sDataCacheZipBaseName + iChunkCount.ToString());
                                oAutoloaderLib.WriteFileToCache(sChunkPath, baChunk);
                            }

                            // A null stream skips writing; otherwise chunks are appended in order
                            // and flushed one by one.
                            if (fileStream != null)
                            {
                                fileStream.Write(baChunk, 0, baChunk.Length);
                                fileStream.Flush();
                            }

                            // update the progress
                            RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDUpdateProgressBar, null);

                            if (startTimer)
                            {
                                RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetPercentCompleted, m_oDownloadInfo.PercentCompleted.ToString());
                                RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetEstTimeLeft, m_oDownloadInfo.EstTimeLeft);
                                RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetTransferRate, m_oDownloadInfo.CurrentAvgTransferRate.ToString("f2"));
                            }

                            iChunkCount++;
                        }
                        else
                        {
                            m_oDownloadInfo.StopTimer(0);
                            // Unlike the incremental download, this failure message does not
                            // include the download source.
                            oAutoloaderLib.PostMessageToLogFile("Failed getting chunk " + iChunkCount + " for file " + sFileAndVersion, "Autoloader.GetSqlToAccessFileChunkedNZipped", true);
                            break;
                        }
                    }

                    // An empty Version is never written to the cache version file, even after a
                    // complete write-through download.
                    if (bSuccess && bDownloadFromDataCache && (!String.IsNullOrEmpty(Version)))
                    {
                        oAutoloaderLib.UpdateVersionFile(sDataCacheFolderPath, Version);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the count query, fetching or writing ends in SystemError
                // with the chunk number logged.
                oAutoloaderLib.PostMessageToLogFile("An exception has occurred when getting chunk " + iChunkCount + " for file " + sFileAndVersion + ": " + ex.Message, 
                    "Autoloader.GetSqlToAccessFileChunkedNZipped", true);
                bSuccess = false;
            }
            finally
            {
                if (fileStream != null)
                {
                    // Closed on every path, so the caller must not write to this stream
                    // afterwards.
                    fileStream.Close();
                }

                // need to give up data cache lock since we are done with it
                if (m_sCacheLock != null && m_sCacheLock.Length > 0)
                {
                    // The lock is released and the field cleared whether the download succeeded,
                    // failed or was canceled.
                    oAutoloaderLib.RemoveLock(m_sCacheLock);
                    m_sCacheLock = string.Empty;

                    RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDEnableCancelBtn, null);
                }
            }

            if (!bSuccess)
                returnCode = AutoloaderReturnCode.SystemError;

            return returnCode;
        }

        /// <summary>
        /// Wrapper method to spawn thread to get application files
        /// </summary>
        /// <param name="ThreadHelper"></param>
        /// <returns></returns>
        private bool GetApplicationFiles(AutoloaderStatusThreadHelper ThreadHelper, bool newWay)
        {
            // bResult holds the outcome of the latest download, and bSuccess is the running AND of
            // them. Files taken from a previous copy never change bSuccess, so an empty list, or
            // one served entirely from earlier copies, returns true.
            bool bResult = false;
            bool bSuccess = true;

            // Each file is added to this manifest as soon as it is in place, so the manifest
            // reflects partial progress if a later file fails.
            string manifestFilePath= RootDirectory + $"\\AutoloaderManifest.xml";

            bool bUseCacheForCompressedFiles = false;

            // Both chunked download types enable cache use for compressed files, and any other
            // type leaves it false. The flag is used only on the newWay path.
            if (alFiles.DownloadType == DownloadType.ChunkedNZipped)
            {
                bUseCacheForCompressedFiles = true;
            }
            else if (alFiles.DownloadType == DownloadType.ChunkedNCompressed) 
            {
                bUseCacheForCompressedFiles = true;
            }

            foreach (FileStruct oFile in alFiles)
            {
                // Cancel is checked before each file and returns false without touching the
                // remaining files.
                if (ThreadHelper.oThreadedUI.Canceled)
                {
                    return false;
                }

                bool bHadPreviousCopy = false;

                // Earlier temporary directories are searched first, so an unchanged file can be
                // copied locally instead of downloaded.
                foreach (string sTempDir in m_alPreviousTempDirectories)
                {
                    // The leading backslash is trimmed because Path.Combine returns the second
                    // path alone when it is rooted.
                    string sFullPath = System.IO.Path.Combine(sTempDir, oFile.FileName.TrimStart(new char[] { '\\' }));

                    if (File.Exists(sFullPath))
                    {
                        string sTempHashValue = oAutoloaderLib.GenerateHashValue(sFullPath);

                        // The file's Version value is compared with the hash of the earlier copy,
                        // so a copy is reused only on an exact match; the first matching directory
                        // wins.
                        if (oFile.Version.Equals(sTempHashValue))
                        {
                            oAutoloaderLib.PostMessageToLogFile($"A copy of {oFile.FileName} already exists.", nameof(GetApplicationFiles),false);

                            // The target folder is created if needed, and the copy overwrites any
                            // existing file in TempDirectory.
                            FileInfo fi = new FileInfo(TempDirectory + oFile.FileName);

                            if (!fi.Directory.Exists)
                            {
                                Directory.CreateDirectory(fi.Directory.FullName);
                            }

                            File.Copy(System.IO.Path.Combine(sTempDir, oFile.FileName.TrimStart(new char[] { '\\' })), TempDirectory + oFile.FileName, true);

                            UpdateFilesManifest(oFile.FileName, manifestFilePath);

                            RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDUpdateTotalProgressBar, null);

                            bHadPreviousCopy = true;

                            break;
                        }
                    }
                }

                if (!bHadPreviousCopy)
                {
                    RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetFileName, oFile.FileName);

                    // Cache use is requested unless the cache role is UpdateFromCacheOnly; UseSCCM
                    // requests it in every role.
                    bool bRequestedFromCache = oAutoloaderLib.CacheRole != CacheRoles.UpdateFromCacheOnly || oAutoloaderLib.UseSCCM;
                

                    // The newWay path passes the zip type and both cache flags; the other path
                    // passes only the file name and base path.
                    if (newWay)
                        bResult = GetSingleCompressedFile(ThreadHelper, oFile, oFile.BasePath, string.Empty, oFile.ZipType, bUseCacheForCompressedFiles, bRequestedFromCache );
                    else
                        bResult = GetSingleFile(ThreadHelper, oFile.FileName, oFile.BasePath);

                    bSuccess &= bResult;

                    if (bResult)
                    {
                        UpdateFilesManifest(oFile.FileName, manifestFilePath);

                        RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDUpdateTotalProgressBar, null);
                    }
                    else
                    {
                        // The first failed download stops the loop, so later files are neither
                        // downloaded nor added to the manifest.
                        oAutoloaderLib.PostMessageToLogFile("Failed to update file " + oFile.FileName, "Autoloader.GetApplicationFiles",true);
                        // get out of the loop if we ever fail to get a file
                        break;
                    }
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Wrapper method to spawn thread to get PK files
        /// </summary>
        /// <param name="ThreadHelper">The threaded UI object reference.</param>
        /// <param name="newWay"> Flag to get Single Compressed Files or Standard.</param>
        /// <returns></returns>
        private bool GetPKFiles(AutoloaderStatusThreadHelper ThreadHelper,
            bool newWay, FileStructList PKFileList, BrandVersionList BrandVersions, BrandVersionList MissingBrands, AutoloaderLib.Shared.AutoloaderServerSideUpdateRecord updateRecord,
            int PKVersionToGet, bool TryToGetPatchFiles)
        {
            // On the newWay path the result comes from the regular chunked pass and, when not
            // running from the service, its unzip. The patch pass only decides which brands the
            // regular passes skip.
            bool bResult = false;

            if (newWay)
            {
                // Stays null unless the chunked patch pass succeeds. A null list means the regular
                // passes skip no brands on account of patch files.
                List<int> brandsProcessedByPatchFiles = null;

                // parse brand versions for specific brands to skip - those processed via manual list
                List<int> brandsProcessedByManualFiles = new List<int>();

                // Patch files are tried only when the library enables them and the caller asks for
                // them.
                if (oAutoloaderLib.UsePKPatchFiles && TryToGetPatchFiles)
                {
                    // changed to not pass in updateRecord for getting manual PK files, since it needs
                    // to get appended, so it is logged later, when it is actually used - in addition, there can
                    // be multiple calls to GetChunkedNZippedManualPKFiles (with PatchFiles and without PatchFiles
                    // and this caused it to already be in the record and generate an exception

                    GetChunkedNZippedManualPKFiles(ThreadHelper, TempDirectory, PKVersionToGet, false, BrandVersions, MissingBrands, 
                        updateRecord, true, null, ref brandsProcessedByManualFiles);

                    // The manual patch pass has already filled brandsProcessedByManualFiles, so
                    // this chunked patch pass can skip those brands.
                    bResult = GetChunkedNZippedPKFiles(ThreadHelper, TempDirectory, false, PKFileList, BrandVersions, MissingBrands, 
                        updateRecord, true, null, brandsProcessedByManualFiles, true);

                    if (bResult)
                    {
                        // don't unzip files when using CU service COM interface (as opposed to ipc interface)
                        if (!RunningFromService)
                        {
                            // Outside the service, patch files are unzipped and applied here, and
                            // the brands they were applied to come back as the skip list.
                            bResult &= UnzipPKFiles(ThreadHelper, PKFileList, BrandVersions, MissingBrands, true, null, PKVersionToGet, brandsProcessedByManualFiles);

                            if (bResult)
                            {
                                // returns a list of brands that were actually processed by patch files
                                brandsProcessedByPatchFiles = ApplyPKBinaryPatchFiles(ThreadHelper, BrandVersions, MissingBrands, PKVersionToGet);
                            }
                        }
                        else
                        {
                            // running as a service for CU - need to build list manually
                            brandsProcessedByPatchFiles = new List<int>();

                            // In service mode nothing is unzipped or applied here. A brand counts
                            // as handled by patch files when its PK version equals PKVersionToGet
                            // and it has at least one patch file.
                            BrandVersion[] filteredBrandVersions =
                                oAutoloaderLib.GetAccessibleBrandVersions(BrandVersions, (MissingBrands != null), BrandVersionList.GetBrandIDs(MissingBrands));

                            foreach (BrandVersion brandVersion in filteredBrandVersions)
                            {
                                if (brandVersion.BrandPKVersion == PKVersionToGet && brandVersion.PkPatchFiles != null &&
                                    brandVersion.PkPatchFiles.Count > 0)
                                {
                                    brandsProcessedByPatchFiles.Add(brandVersion.BrandID);
                                }
                            }
                        }
                    }
                }

                // moved before applying patch files since we need to know if data file downloads succeed when applying patch files
                brandsProcessedByManualFiles.Clear();

                // The list is cleared so that it tracks only brands served by regular manual
                // lists, not those from the patch pass. Brands handled by patch files are skipped.
                GetChunkedNZippedManualPKFiles(ThreadHelper, TempDirectory, PKVersionToGet, false, BrandVersions, MissingBrands, updateRecord, 
                    false, brandsProcessedByPatchFiles, ref brandsProcessedByManualFiles);

                // This assignment replaces the patch-pass result, so the method's outcome rests on
                // the regular pass.
                bResult = GetChunkedNZippedPKFiles(ThreadHelper, TempDirectory, false, PKFileList, BrandVersions, MissingBrands, updateRecord, 
                    false, brandsProcessedByPatchFiles, brandsProcessedByManualFiles, true);

                // don't unzip the regular data files if using CU service interface (ipc interface will unzip them, since it defers
                // unzipping of CU server files until after they are all downloaded)

                if (bResult && !RunningFromService)
                {
                    // Regular files are unzipped with the same skip lists, and only outside the
                    // service.
                    bResult &= UnzipPKFiles(ThreadHelper, PKFileList, BrandVersions, MissingBrands, false, brandsProcessedByPatchFiles, PKVersionToGet, brandsProcessedByManualFiles);
                }
            }
            else
            {
                // The other path fetches every PK file in the list, with no patch, manual or skip
                // handling.
                bResult = GetChunkedPKFiles(ThreadHelper, PKFileList);
            }

            return bResult;
        }

        /// <summary>
        /// Gets PK files from Manual PK lists - either regular or patch versions
        /// for each brand in the BrandVersions list that don't require pk udpate or patch files.  This is called before
        /// GetChunkedNZippedPKFiles, because it reconstructs the BrandVersion list, so that GetChunkedNZippedPKFiles
        /// doesn't get any files from a manual list
        /// </summary>
        /// <param name="ThreadHelper"></param>
        /// <param name="sTempPath"></param>
        /// <param name="bUsingPkDownloadThread"></param>
        /// <param name="BrandVersions"></param>
        /// <param name="GetPatchFiles"></param>
        private void GetChunkedNZippedManualPKFiles(AutoloaderStatusThreadHelper ThreadHelper, string sTempPath, int pkVersion, bool bUsingPkDownloadThread,  
            BrandVersionList BrandVersions, BrandVersionList MissingBrands, AutoloaderLib.Shared.AutoloaderServerSideUpdateRecord updateRecord, bool GetPatchFiles, 
            List<int> BrandsToSkip, ref List<int> BrandsProcessedByManualFiles)
        {
            // Brands are first filtered through GetAccessibleBrandVersions, which is told whether
            // MissingBrands exists and given its IDs. Only brands whose manual download succeeded
            // are appended to BrandsProcessedByManualFiles; the list is never reset here. Callers
            // learn results only through that list and updateRecord.
            BrandVersion[] filteredBrandVersions = oAutoloaderLib.GetAccessibleBrandVersions(BrandVersions, (MissingBrands != null),
                 BrandVersionList.GetBrandIDs(MissingBrands));

            foreach (BrandVersion oBrandVersion in filteredBrandVersions)
            {
                // A null BrandsToSkip skips no brand.
                if (BrandsToSkip == null || !BrandsToSkip.Contains(oBrandVersion.BrandID))
                {
                    // The regular manual list is the default, and patch mode replaces it below.
                    FileStructList prospectiveFilelist = oBrandVersion.PkManualFiles;

                    // In patch mode, a brand with BinaryDiffVersion above 0 is skipped unless its
                    // PK for that version exists under ConfiguratorPath. A BinaryDiffVersion of 0
                    // or less uses the patch list without that check.
                    if (GetPatchFiles)
                    {
                        // cannot apply a new update unless we have the PK file it is going to update
                        if (oBrandVersion.BinaryDiffVersion > 0 && !oAutoloaderLib.IsPKExistForBrand(ConfiguratorPath, oBrandVersion, oBrandVersion.BinaryDiffVersion))
                        {
                            prospectiveFilelist = null;
                        }
                        else
                        {
                            prospectiveFilelist = oBrandVersion.PkManualPatchFiles;
                        }
                    }

                    // A null or empty list skips the brand. Short-circuit evaluation means the
                    // download call runs only when the list has entries.
                    if (prospectiveFilelist != null && prospectiveFilelist.Count != 0 &&
                        GetChunkedNZippedPKFilesForBrand(ThreadHelper, sTempPath, bUsingPkDownloadThread, prospectiveFilelist, oBrandVersion, GetPatchFiles, true))
                    {
                        BrandsProcessedByManualFiles.Add(oBrandVersion.BrandID);

                        // updateRecord may be null; when present, it records both the brand name
                        // and the brand's PK version.
                        if (updateRecord != null)
                        {
                            updateRecord.RecordBrandProcessed(oBrandVersion.BrandName);
                            updateRecord.RecordBrandVersionProcessed(oBrandVersion.BrandID, oBrandVersion.BrandPKVersion);
                        }
                    }
                }
            }
        }
    }
}
