/*
 * Downloads files from the update server in numbered chunks, using a local data cache or a global
 * cache when either is usable, and either assembles the chunks into temp files or unpacks them
 * into a finished file. GetSingleCompressedFile and GetSingleZippedFile make one attempt with
 * caching allowed and, if it fails, a second attempt with caching narrowed; the chunk loops
 * themselves run in GetFileChunkedNCompressed and GetFileChunkedNZipped. Those loops take a cache
 * lock kept in the shared field m_sCacheLock, report timing and progress through m_oDownloadInfo
 * and the thread helper's UI delegates, and release the lock in their finally blocks. The
 * SQL-to-Access methods only prepare temp zip files under the hidden TempDirectory and pass the
 * stream on to chunk routines defined elsewhere in the class. The Zip, deflate and GZip extractors
 * turn a fully buffered download into one output file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using ZALDETIA.AutoloaderLib;

namespace ZALDETIA.Autoloader
{
    public partial class Autoloader
    {
        /// <summary>
        /// Returns true when the file's chunks were all fetched and, if a target was prepared,
        /// unpacked into it. The target stays null when running from the service, or when the file
        /// is unversioned and already on the machine. A null target makes the chunk loop skip
        /// extraction, so the data only reaches the cache.
        /// </summary>
        private bool GetSingleCompressedFile(AutoloaderStatusThreadHelper ThreadHelper, FileStruct oFileStruct, string basePath, string fileName2, ZipTypes FileZipType, bool AllowDataCache, bool allowDownloadFromWebServer)
        {

            string fileName = oFileStruct.FileName;
            bool success = false;
            FileInfo fileTempInfo = null;

            if (!RunningFromService)
            {
                // An unversioned file that already exists locally is not rewritten, so no temp
                // target is prepared for it.
                if (!(oFileStruct.UnversionedFile && oFileStruct.FileExistsOnLocalMachine))
                    fileTempInfo = PrepareTempFileInfo(fileName);
            }

            DownloadSources DownloadSource = DownloadSources.None;

            // The first attempt allows both the local data cache and the global cache (the
            // argument after AllowDataCache).
            success = GetFileChunkedNCompressed(ThreadHelper, fileTempInfo, oFileStruct, basePath, fileName2, (int)FileZipType, AllowDataCache, true, out DownloadSource, allowDownloadFromWebServer);

            // If the download could not take place, try one more time without allowing
            // caching. If the problem does not go away we know there is probably a problem with the data.

            if (!success)
            {
                oAutoloaderLib.PostMessageToLogFile("The previous download source (" + DownloadSource.ToString() + ") failed.  Attempting to download the file again without caching.", "Autoloader.GetSingleCompressedFile");
                // The retry passes false for the global cache. It keeps the local data cache only
                // when running from the service, so an interactive retry goes to the server rather
                // than reusing cached chunks.
                success = GetFileChunkedNCompressed(ThreadHelper, fileTempInfo, oFileStruct, basePath, fileName2, (int)FileZipType, AllowDataCache && RunningFromService, false, out DownloadSource, allowDownloadFromWebServer);
            }

            // DownloadSource holds the source of the last attempt only, so after a retry the first
            // attempt's source is no longer reported here.
            oAutoloaderLib.PostMessageToLogFile("Updating file " + fileName + ".[Download Source: " + DownloadSource.ToString() + "]", "Autoloader.GetSingleCompressedFile");
            // The extracted file gets the server's timestamp only after a successful download into
            // a real target. A file with no TimeStamp keeps the write time of its extraction.
            if (success && fileTempInfo != null && oFileStruct.TimeStamp.HasValue)
            {
                try
                {
                    // Refresh reloads the FileInfo state, which was captured before the file was
                    // written during extraction.
                    fileTempInfo.Refresh();
                    fileTempInfo.LastWriteTimeUtc = oFileStruct.TimeStamp.Value;
                }
                catch
                {
                    //don't mind too much if this fails, it is false assurance that we completely updated the file.
                }
            }

            return success;

        }

        /// <summary>
        /// Returns an open stream that the caller must dispose. FileInfo.Create truncates any
        /// existing file at that path.
        /// </summary>
        private FileStream CreateTempFile(string FileName)
        {
            return PrepareTempFileInfo(FileName).Create();
        }

        /// <summary>
        /// Maps a relative file name into TempDirectory, creating the directory chain and marking
        /// it hidden without creating the file. For example, "\\bin\\a.dll" creates TempDirectory +
        /// "\\bin" and returns TempDirectory + "\\bin\\a.dll". A bare "a.dll" becomes "\\a.dll",
        /// whose folder part is empty, so the folder is TempDirectory itself.
        /// </summary>
        private FileInfo PrepareTempFileInfo(string FileName)
        {
            DirectoryInfo folder = null;
            string newDirectory = TempDirectory;
            folder = new DirectoryInfo(newDirectory);
            if (!folder.Exists)
            {
                folder.Create();
            }
            folder.Attributes = FileAttributes.Hidden;

            // A leading backslash is needed so that LastIndexOf below finds a separator and the
            // path joins onto TempDirectory. A bare name would otherwise give -1 and make
            // Substring throw.
            if (FileName.IndexOf("\\") == -1)
            {
                FileName = "\\" + FileName;
            }

            //Create the subfolder chain
            folder = new DirectoryInfo(newDirectory + FileName.Substring(0, FileName.LastIndexOf("\\")));

            if (!folder.Exists)
            {
                folder.Create();
            }
            folder.Attributes = FileAttributes.Hidden;

            return new FileInfo(newDirectory + FileName);
        }

        //GET THE ZIPPED FILE
        private bool GetSingleZippedFile(AutoloaderStatusThreadHelper ThreadHelper, string fileName, string basePath, string version, bool startTimer, bool AllowDataCache, bool UpdateCacheOnly, out DownloadSources DownloadSource)
        {
            bool success = false;
            oAutoloaderLib.PostMessageToLogFile("Updating file " + fileName, "Autoloader.GetSingleZippedFile");

            FileStream fileStream = null;
            try
            {
                if (fileName.IndexOf("\\") == -1)
                {
                    fileName = "\\" + fileName;
                }

                // CreateTempFile truncates, so an older copy of the .zip temp file is overwritten
                // from the start.
                if (!UpdateCacheOnly)
                    fileStream = CreateTempFile(fileName + ".zip");

                // GetFileChunkedNZipped closes the stream in its own finally block. The stream is
                // passed by ref so that this method keeps the handle it has to dispose.
                success = GetFileChunkedNZipped(ThreadHelper, ref fileStream, basePath + fileName, version, startTimer, AllowDataCache, true, out DownloadSource);

                // If the download could not take place, try one more time without allowing
                // caching. If the problem does not go away we know there is probably a problem with the data.
                if (!success)
                {
                    // The first stream holds partial chunk data. It is released here so that the
                    // re-created file below starts empty.
                    if (fileStream != null)
                        fileStream.Dispose();

                    oAutoloaderLib.PostMessageToLogFile("The previous download source (" + DownloadSource.ToString() + ") failed.  Attempting to download the file again without caching.", "Autoloader.GetSingleZippedFile");

                    if (!UpdateCacheOnly)
                        fileStream = CreateTempFile(fileName + ".zip");

                    // On retry the global cache is disabled, and the local data cache stays
                    // allowed only in cache-only mode, where filling the cache is the whole
                    // purpose of the call.
                    success = GetFileChunkedNZipped(ThreadHelper, ref fileStream, basePath + fileName, version, startTimer, AllowDataCache && UpdateCacheOnly, false, out DownloadSource);

                }
            }
            finally
            {
                // Disposing a stream that the chunk loop already closed is harmless. This catches
                // the case where an exception skipped the loop's own cleanup.
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }
            return success;

        }

        /// <summary>
        /// Prepares a temp zip for an incremental SQL-to-Access update and records its path on
        /// IncrementalUpdate.ZippedFileLocation for later steps. It then delegates the download.
        /// When running from the service, no file is created and a null stream is passed.
        /// </summary>
        private AutoloaderReturnCode GetSingleZippedSqlToAccessIncrementalUpdate(AutoloaderStatusThreadHelper ThreadHelper, SqlToAccessIncrementalUpdate IncrementalUpdate, string DatabaseName, string TableName, Guid FilterRecord, int Version, bool IsInternalUser, bool startTimer, bool AllowDataCache)
        {

            FileStream fileStream = null;
            DirectoryInfo folder = null;

            // For example, DatabaseName "Sales", an external user, TableName "Orders" and
            // IncrementalUpdate.Version 7 give "\\Sales.External.Orders.<guid>.7". A null
            // TableName drops that segment, giving "\\Sales.External.<guid>.7".
            string fileName = "\\" + DatabaseName + "." + (IsInternalUser ? "Internal" : "External") + "." + (TableName == null ? "" : TableName + ".") + FilterRecord.ToString() + "." + IncrementalUpdate.Version;

            if (!RunningFromService)
            {
                string newDirectory = TempDirectory;
                folder = new DirectoryInfo(newDirectory);
                if (!folder.Exists)
                {
                    folder.Create();
                }
                folder.Attributes = FileAttributes.Hidden;

                //Create the subfolder chain
                folder = new DirectoryInfo(newDirectory);

                if (!folder.Exists)
                {
                    folder.Create();
                }
                folder.Attributes = FileAttributes.Hidden;

                string TempFileName = newDirectory + fileName + ".zip";

                FileInfo fileTempInfo = new FileInfo(TempFileName);
                fileStream = fileTempInfo.Create();

                // Stored so the code that applies the update can find the downloaded zip. It is
                // left unset when running from the service.
                IncrementalUpdate.ZippedFileLocation = TempFileName;
            }


            AutoloaderReturnCode status = GetSqlToAccessIncrementalUpdateChunkedNZipped(ThreadHelper, ref fileStream, IncrementalUpdate, DatabaseName, TableName, IsInternalUser, FilterRecord, Version, startTimer, AllowDataCache);

            if (!RunningFromService)
            {
                // The stream exists only when not running from the service, so closing it is
                // guarded by the same condition that created it.
                fileStream.Close();
                fileStream = null;
                folder = null;
            }

            return status;

        }

        /// <summary>
        /// Same flow as the incremental variant, but the temp zip path mirrors fileName under
        /// TempDirectory, with subfolders, as in PrepareTempFileInfo. DownloadSource comes from the
        /// chunk routine.
        /// </summary>
        private AutoloaderReturnCode GetSingleZippedSqlToAccessFile(AutoloaderStatusThreadHelper ThreadHelper, string fileName, string DatabaseName, string TableName, bool IsInternalUser, Guid FilterRecord, string Version, bool startTimer, bool AllowDataCache, out DownloadSources DownloadSource)
        {
            oAutoloaderLib.PostMessageToLogFile("Updating SQL To Access file " + fileName + " Database Name: " + DatabaseName + " Table Name: " + TableName + " Filter Record: " + FilterRecord.ToString(), "Autoloader.GetSingleZippedSqlToAccessFile");

            FileStream fileStream = null;
            DirectoryInfo folder = null;

            if (!RunningFromService)
            {
                string newDirectory = TempDirectory;
                folder = new DirectoryInfo(newDirectory);
                if (!folder.Exists)
                {
                    folder.Create();
                }
                folder.Attributes = FileAttributes.Hidden;

                if (fileName.IndexOf("\\") == -1)
                {
                    fileName = "\\" + fileName;
                }

                //Create the subfolder chain
                folder = new DirectoryInfo(newDirectory + fileName.Substring(0, fileName.LastIndexOf("\\")));

                if (!folder.Exists)
                {
                    folder.Create();
                }
                folder.Attributes = FileAttributes.Hidden;

                FileInfo fileTempInfo = new FileInfo(newDirectory + fileName + ".zip");
                fileStream = fileTempInfo.Create();
            }

            AutoloaderReturnCode status = GetSqlToAccessFileChunkedNZipped(ThreadHelper, ref fileStream, DatabaseName, TableName, IsInternalUser, FilterRecord, Version, startTimer, AllowDataCache, out DownloadSource);

            if (!RunningFromService)
            {
                fileStream.Close();
                fileStream = null;
                folder = null;
            }

            return status;

        }

        //GET FILE CHUNKED
        private bool GetFileChunked(AutoloaderStatusThreadHelper ThreadHelper, ref FileStream fileStream, string fileName)
        {
            int chunkIndex = 0;
            int fileSize = 0;
            int chunkSize = 90 * 1024;
            bool success = false;

            bool gotFileSize = oAutoloaderLib.GetFileSize(ref fileSize, fileName);
            RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetFileName, fileName);
            // The progress maximum is fileSize / chunkSize + 1. For example, 200000 bytes with
            // 92160-byte chunks gives 2 + 1 = 3 steps, matching chunks at offsets 0, 92160 and
            // 184320.
            InitializeProgressBar((fileSize / chunkSize) + 1, 1, false, ThreadHelper);
            if (gotFileSize)
            {
                success = true;
                while (chunkIndex < fileSize)
                {
                    // The last chunk is trimmed to the remaining bytes. With 200000 bytes, the
                    // third chunk is 200000 - 184320 = 15680.
                    if ((chunkIndex + chunkSize) > fileSize)
                    {
                        chunkSize = fileSize - chunkIndex;
                    }
                    // The non-short-circuit & still requests every remaining chunk after a
                    // failure, but the result stays false once any chunk fails.
                    success = success & oAutoloaderLib.GetChunked(ref fileStream, fileName, chunkIndex, chunkSize);
                    RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDUpdateProgressBar, null);
                    chunkIndex += chunkSize;
                }
                fileStream.Flush();
                fileStream.Close();
            }
            else
            {
                oAutoloaderLib.PostMessageToLogFile("Failed getting chunk " + chunkIndex + " for file " + fileName, "Autoloader.GetFileChunked", true);
            }
            return success;
        }

        /// <summary>
        /// Downloads chunks 1..totalChunks of basePath + FileName. Each chunk is optionally written
        /// to the local data cache and, when ExtractedFileInfo is given, buffered in memory. At the
        /// end the buffer is unpacked into that file using the zip type. Returns false on
        /// cancellation, server refusal, a missing file, a failed chunk or any exception.
        /// </summary>
        private bool GetFileChunkedNCompressed(AutoloaderStatusThreadHelper ThreadHelper, FileInfo ExtractedFileInfo, FileStruct oFileStruct, string basePath, string filename2, int FileZipType, bool AllowDataCache, bool AllowGlobalCache, out DownloadSources DownloadSource, bool allowDownloadFromWebServer)
        {
            bool ExtractFile = ExtractedFileInfo != null;
            DownloadSource = DownloadSources.None;

            string version = oFileStruct.Version;
            string fname = basePath + oFileStruct.FileName;
            // Chunk numbers are 1-based. They appear in cache file names and in the requests to
            // the library.
            int chunkIndex = 1;
            int totalChunks = 0;
            bool success = false;
            MemoryStream ExtractedFileData = null;

            string CacheFileName = string.Empty;
            string FileToCache = string.Empty;
            bool WriteToCache = false;
            bool ReadFromCache = false;
            bool GlobalCacheValid = false;
            // Set by the inner catch blocks after they log, so the outer catch does not log the
            // same failure a second time.
            bool failedWithException = false;
            try
            {
                bool gotTotalFileChunk = false;
                try
                {
                    // An exception here is logged and rethrown, then converted to false by the
                    // outer catch. It does not reach the caller.
                    gotTotalFileChunk = oAutoloaderLib.GetTotalFileChunk(ref totalChunks, fname, filename2);
                }
                catch (Exception ex)
                {
                    failedWithException = true;
                    oAutoloaderLib.PostMessageToLogFile("Failed to retrieve chunk count for " + fname + ": " + ex.Message, "Autoloader.GetFileChunkedNCompressed", true);
                    throw;
                }

                if (gotTotalFileChunk)
                {
                    RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetFileName, fname);

                    InitializeProgressBar(totalChunks, 1, false, ThreadHelper);

                    string CacheFileExtension = string.Empty;

                    // The cache is keyed by filename2 when one is supplied, otherwise by the full
                    // path.
                    CacheFileName = string.IsNullOrEmpty(filename2) ? fname : filename2;

                    if ((AllowDataCache && oAutoloaderLib.DataCacheEnabled))
                    {
                        string oldCacheLockGuid = string.Empty;
                        string cacheVersion = string.Empty;
                        // FileToCache keeps the leading backslash. For CacheFileName
                        // "\\data\\a.mdb" it is "\\a.mdb".
                        FileToCache = CacheFileName.Substring(CacheFileName.LastIndexOf("\\"));
                        switch ((ZipTypes)FileZipType)
                        {
                            case ZipTypes.Zip:
                                CacheFileExtension = ".zip.";
                                break;
                            case ZipTypes.Compression:
                                CacheFileExtension = ".cmp.";
                                break;
                            case ZipTypes.GZip:
                                CacheFileExtension = ".gz.";
                                break;
                        }

                        List<string> cacheValidationErrors = new List<string>();
                        long? chunkSizeForValidation = null;
                        if (oAutoloaderLib.DoValidateCacheTotalFileSize())
                        {
                            // The chunk size is passed only when the library asks for total-size
                            // validation. Otherwise null lets the lock call skip that check.
                            chunkSizeForValidation = oFileStruct.FileChunkSize;
                        }
                        // A returned old lock GUID means this download must refill the cache, so
                        // it writes. A returned cache version means valid cached chunks exist, so
                        // it reads. The value kept in m_sCacheLock is released in finally.
                        if (oAutoloaderLib.GetCacheLock(ThreadHelper, ref cacheVersion, ref oldCacheLockGuid, CacheFileName, FileToCache + CacheFileExtension, totalChunks, version, chunkSizeForValidation, ref cacheValidationErrors, false))
                        {
                            if (oldCacheLockGuid != null && oldCacheLockGuid.Length > 0)
                            {
                                WriteToCache = true;
                                m_sCacheLock = oldCacheLockGuid;
                            }
                            else if (cacheVersion != null && cacheVersion.Length > 0)
                            {
                                ReadFromCache = true;
                                m_sCacheLock = cacheVersion;
                            }
                        }
                        if (cacheValidationErrors.Count > 0)
                        {
                            LogCacheValidationErrors(cacheValidationErrors);
                        }
                    }
                    // The global cache is used only for non-internal users with valid server info.
                    // The status line is shown only when the local cache is not also in play.
                    if (AllowGlobalCache && oAutoloaderLib.GlobalDataCacheServerInfo.IsValid(false) && !oAutoloaderLib.IsInternalUser)
                    {
                        GlobalCacheValid = oAutoloaderLib.IsGlobalDataCacheValid(CacheFileName, totalChunks, version);
                        if (GlobalCacheValid)
                        {
                            if (!AllowDataCache || !oAutoloaderLib.DataCacheEnabled)
                            {
                                RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDUpdateStatus, ZALDETIA.AutoloaderLib.Resources.Strings.DownloadingFromGlobalCache);
                            }
                        }

                    }
                    RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetFileName, oFileStruct.FileName);

                    byte[] fileData = null;
                    if (ExtractFile)
                        ExtractedFileData = new MemoryStream();

                    // Starting true lets the loop run. Any failed chunk then ends the loop through
                    // the && in its condition.
                    success = true;

                    // A zip archive only unpacks when all of its chunks are present, so zip
                    // downloads are not unpacked every 60 chunks along the way.
                    const bool UnpackZipInPasses = false;
                    int ZipTempDirClearingFileChunkCount = 60;

                    while (success && chunkIndex <= totalChunks)
                    {
                        // Returning here still runs the finally block, so the lock is released and
                        // the buffer disposed. Chunks already written to the cache stay, but the
                        // version file is not updated.
                        if (ThreadHelper.oThreadedUI.Canceled)
                            return false;

                        bool ChunkIsFromCache = false;

                        m_oDownloadInfo.StartTimer();

                        AutoloaderReturnCode serverStatus = AutoloaderReturnCode.Success;

                        try
                        {

                            // FileZipType is passed by ref, so the library may report a different
                            // compression for this chunk. The cache extension below is therefore
                            // recomputed per chunk instead of reusing the one chosen for the lock.
                            success &= oAutoloaderLib.GetChunkedNCompressed(ref fileData, fname, chunkIndex, filename2, ref FileZipType, ReadFromCache, ref ChunkIsFromCache, out DownloadSource, ref serverStatus, GlobalCacheValid, allowDownloadFromWebServer);

                            // call to retrieve file was not completed because the server is not allowing it.
                            if (serverStatus == AutoloaderReturnCode.ServerUpdating)
                            {
                                oAutoloaderLib.PostMessageToLogFile(AUTOLOADER_DISABLED_MESSAGE, "Autoloader.GetFileChunkedNCompressed");
                                if (!IsSilentMode)
                                    System.Windows.Forms.MessageBox.Show(ZALDETIA.AutoloaderLib.Resources.Strings.AutoloaderDisabledMessage, "Autoloader", MessageBoxButtons.OK, MessageBoxIcon.None);

                                // The cancel goes through m_oALThreadHelper rather than the
                                // ThreadHelper parameter, so it acts on the overall autoloader
                                // run.
                                m_oALThreadHelper.oThreadedUI.CancelAutoloader(AutoloaderBaseCampCancelType.AutoCancel);
                                return false;
                            }
                            // file is not present in cache or on web serivce - abort and do not attempt to read invalid data.
                            if (serverStatus == AutoloaderReturnCode.FileNotFound)
                            {
                                oAutoloaderLib.PostMessageToLogFile("File " + fname + " was not found in the cache and is unavailable from web services.", "Autoloader.GetFileChunkedNCompressed", true);
                                // Aborts before touching fileData, which would not hold valid
                                // content.
                                return false;
                            }
                            if (success)
                            {
                                // fileData is read only on success. The KB figure feeds both the
                                // transfer rate and the cached versus downloaded totals.
                                double chunkSizeInKB = (double)fileData.Length / 1024;

                                m_oDownloadInfo.StopTimer(chunkSizeInKB);

                                m_oDownloadInfo.AddToTotalFilesKB(ChunkIsFromCache, chunkSizeInKB);

                            }
                            else
                            {
                                m_oDownloadInfo.StopTimer(0);
                            }
                            if (WriteToCache)
                            {
                                switch ((ZipTypes)FileZipType)
                                {
                                    case ZipTypes.Zip:
                                        CacheFileExtension = ".zip.";
                                        break;
                                    case ZipTypes.Compression:
                                        CacheFileExtension = ".cmp.";
                                        break;
                                    case ZipTypes.GZip:
                                        CacheFileExtension = ".gz.";
                                        break;
                                }
                                // For example, CacheFileName "\\data\\a.mdb", a GZip chunk and
                                // chunkIndex 3 give "\\data\\a.mdb\\a.mdb.gz.3".
                                string FileToWriteToCache = CacheFileName + FileToCache + CacheFileExtension + chunkIndex.ToString();

                                oAutoloaderLib.WriteFileToCache(FileToWriteToCache, fileData);
                            }
                            if (ExtractFile)
                            {
                                // Chunks are appended in index order, so the buffer holds the
                                // whole compressed file once the loop ends.
                                ExtractedFileData.Write(fileData, 0, fileData.Length);
                            }
                        }
                        catch (Exception e)
                        {
                            failedWithException = true;
                            oAutoloaderLib.PostMessageToLogFile("Error retrieving chunk " + chunkIndex + " for " + fname + ": " + e.Message + " - " + e.StackTrace, "Autoloader.GetFileChunkedNCompressed", true);
                            throw;
                        }
                        RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDUpdateProgressBar, null);
                        RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetPercentCompleted, m_oDownloadInfo.PercentCompleted.ToString());
                        RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetEstTimeLeft, m_oDownloadInfo.EstTimeLeft);
                        RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetTransferRate, m_oDownloadInfo.CurrentAvgTransferRate.ToString("f2"));

                        chunkIndex++;

                        // chunkIndex was just incremented, so this would run after chunks 1 to 59,
                        // then up to 119, and so on, for zip downloads being extracted;
                        // UnpackZipInPasses keeps it off.
                        if ((chunkIndex == ZipTempDirClearingFileChunkCount && FileZipType == (int)ZipTypes.Zip) && ExtractFile && UnpackZipInPasses)
                        {
                            byte[] ZippedZipData = new byte[ExtractedFileData.Length];
                            ExtractedFileData.Flush();
                            ExtractedFileData.Position = 0;
                            ExtractedFileData.Read(ZippedZipData, 0, (int)ExtractedFileData.Length);
                            ExtractedFileData.Close();
                            ExtractedFileData.Dispose();
                            ExtractedFileData = new MemoryStream();
                            byte[] UnZippedZipData = Ionic.Zlib.DeflateStream.UncompressBuffer(ZippedZipData);
                            using (FileStream UnzippedStream = ExtractedFileInfo.Create())
                            {
                                UnzippedStream.Write(UnZippedZipData, 0, UnZippedZipData.Length);
                                UnzippedStream.Flush();
                                UnzippedStream.Close();
                            }
                            // The next pass threshold moves 60 chunks further along.
                            ZipTempDirClearingFileChunkCount += 60;

                        }

                    }
                    // An empty buffer is skipped. This happens when nothing was extracted.
                    if (success && ((ExtractFile && ExtractedFileData.Length > 0)))
                    {
                        try
                        {
                            ExtractedFileData.Flush();
                            // Rewinding is required because the buffer was just written. The Zip
                            // and deflate paths copy it into an array, and GZip reads it directly
                            // as a stream.
                            ExtractedFileData.Position = 0;
                            byte[] CompressedFileData = null;
                            switch ((ZipTypes)FileZipType)
                            {
                                case ZipTypes.Zip:
                                case ZipTypes.Compression:
                                    CompressedFileData = new byte[ExtractedFileData.Length];
                                    ExtractedFileData.Read(CompressedFileData, 0, (int)ExtractedFileData.Length);
                                    break;
                            }

                            switch ((ZipTypes)FileZipType)
                            {
                                case ZipTypes.Zip:
                                    ExtractSingleFileFromZippedBinaryData(CompressedFileData, ExtractedFileInfo);
                                    break;

                                case ZipTypes.Compression:
                                    ExtractSingleFileFromCompressedBinaryData(CompressedFileData, ExtractedFileInfo);
                                    break;

                                case ZipTypes.GZip:
                                    ExtractSingleFileFromGZippedBinaryData(ExtractedFileData, ExtractedFileInfo);
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            failedWithException = true;
                            oAutoloaderLib.PostMessageToLogFile("Error processing downloaded data for " + fname + ": " + e.Message + " - " + e.StackTrace, "Autoloader.GetFileChunkedNCompressed", true);
                            throw;
                        }
                    }
                    // The cache version file is written only after a complete, successful fill. A
                    // "-1" or empty version is treated as having no version to record.
                    if (success && (WriteToCache && version != null && version.Length > 0 && version != "-1"))
                    {
                        oAutoloaderLib.UpdateVersionFile(CacheFileName, version);
                    }
                }

            }
            catch (Exception e)
            {
                // Failures that were not already logged by an inner catch are logged here. Every
                // exception ends in a false result rather than propagating.
                if (!failedWithException)
                {
                    oAutoloaderLib.PostMessageToLogFile("Unexpected error retrieving " + fname + ": " + e.Message + " - " + e.StackTrace, "Autoloader.GetFileChunkedNCompressed", true);
                }
                success = false;
            }
            finally
            {

                // Runs on every exit path, including early returns, so a lock taken for reading or
                // writing is never left held by this download. The cancel button is re-enabled
                // afterwards.
                if (m_sCacheLock != null && m_sCacheLock.Length > 0)
                {
                    oAutoloaderLib.RemoveLock(m_sCacheLock);
                    m_sCacheLock = string.Empty;
                    RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDEnableCancelBtn, null);
                }

                if (ExtractedFileData != null)
                {
                    ExtractedFileData.Close();
                    ExtractedFileData.Dispose();
                }
            }
            return success;
        }

        /// <summary>
        /// Writes the zip bytes to a numbered temp file, unzips it into a fresh random folder under
        /// the system temp path, and copies the single extracted file over the target. It throws if
        /// the archive yields anything other than exactly one top-level file.
        /// </summary>
        private void ExtractSingleFileFromZippedBinaryData(byte[] SourceData, FileInfo ExtractedFileInfo)
        {
            string extractionDirectory = Path.GetTempPath() + "\\" + Path.GetRandomFileName();
            Directory.CreateDirectory(extractionDirectory);
            string tempZipFileName = Path.Combine(ZipTempDirectory, ZipTempNumber + ".tmp");
            // Incrementing the counter gives each call its own temp zip name within
            // ZipTempDirectory.
            ZipTempNumber++;
            using (FileStream UnzipFileCreate = new FileStream(tempZipFileName, FileMode.OpenOrCreate))
            {
                // OpenOrCreate does not truncate, so SetLength(0) clears leftovers from an earlier
                // file with the same number.
                UnzipFileCreate.SetLength(0);
                BinaryWriter reading = new BinaryWriter(UnzipFileCreate);
                reading.Write(SourceData);
                reading.Close();
            }

            ZALDETIA.AutoloaderLib.AutoloaderLib.UnzipFiles(tempZipFileName, extractionDirectory);
            {
                string[] fileNames = Directory.GetFiles(extractionDirectory);
                if (fileNames.Length == 1)
                {
                    // Overwrite is enabled so an existing copy of the target is replaced.
                    File.Copy(fileNames[0], ExtractedFileInfo.FullName, true);
                }
                else
                {
                    throw new Exception("error - unable to locate temp file");
                }
                try
                {
                    // Failure to delete the extraction folder is ignored, since the target has
                    // already been written.
                    Directory.Delete(extractionDirectory, true);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Inflates the whole buffer in memory with the Ionic raw-deflate helper, then writes it
        /// over the target. Create truncates any existing file.
        /// </summary>
        static private void ExtractSingleFileFromCompressedBinaryData(byte[] SourceData, FileInfo ExtractedFileInfo)
        {
            {
                byte[] UncompressedFileData = Ionic.Zlib.DeflateStream.UncompressBuffer(SourceData);
                using (FileStream UncompressedStream = ExtractedFileInfo.Create())
                {
                    UncompressedStream.Write(UncompressedFileData, 0, UncompressedFileData.Length);
                    UncompressedStream.Flush();
                    UncompressedStream.Close();
                }
            }
        }
        /// <summary>
        /// Streams a GZip-compressed buffer into the target through a 32 KB (4096 * 8) block
        /// buffer. The source must already be positioned at 0. Disposing the GZipStream also closes
        /// the source MemoryStream.
        /// </summary>
        static private void ExtractSingleFileFromGZippedBinaryData(MemoryStream SourceData, FileInfo ExtractedFileInfo)
        {
            using (GZipStream UnzipStream = new GZipStream(SourceData, CompressionMode.Decompress))
            {
                const int size = 4096 * 8;
                byte[] bytes = new byte[size];
                using (FileStream UnzippedStream = ExtractedFileInfo.Create())
                {
                    while (true)
                    {
                        // Read returns 0 at the end of the compressed data, which ends the copy.
                        // Partial blocks are written using count, not the buffer length.
                        int count = UnzipStream.Read(bytes, 0, bytes.Length);
                        if (count <= 0)
                        {
                            break;
                        }
                        UnzippedStream.Write(bytes, 0, count);
                    }
                }
            }
        }
        //GET FILE
        private bool GetFileChunkedNZipped(AutoloaderStatusThreadHelper ThreadHelper, ref FileStream fileStream, string fileName, string version, bool startTimer, bool AllowDataCache, bool AllowGlobalDataCache, out DownloadSources DownloadSource)
        {
            DownloadSource = DownloadSources.None;


            int chunkIndex = 1;
            int totalChunks = 0;
            bool success = false;

            string CacheName = string.Empty;

            bool WriteToCache = false;
            bool ReadFromCache = false;

            bool GlobalCacheValid = false;

            bool ChunkIsFromCache = false;


            try
            {
                bool gotTotalFileChunk = false;
                // "-1" calls the overload without a version. Any other value, including null, goes
                // through the versioned overload with -1 as its third argument.
                if (version == "-1")
                    gotTotalFileChunk = oAutoloaderLib.GetTotalFileChunk(ref totalChunks, fileName);
                else
                    gotTotalFileChunk = oAutoloaderLib.GetTotalFileChunk(ref totalChunks, fileName, -1, version);

                if (gotTotalFileChunk)
                {

                    RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetFileName, fileName);
                    InitializeProgressBar(totalChunks, 1, false, ThreadHelper);

                    byte[] fileData = null;
                    string fileNameOnly = "";

                    string chunkFileName = "";

                    string cacheVersion = string.Empty;

                    success = true;

                    //parse out just the file name without the extension..
                    fileNameOnly = fileName.Substring(fileName.LastIndexOf("\\"));
                    fileNameOnly = fileNameOnly.Substring(0, fileNameOnly.LastIndexOf("."));

                    if ((AllowDataCache && oAutoloaderLib.DataCacheEnabled))
                    {
                        string oldCacheLockGuid = string.Empty;
                        CacheName = fileName;
                        if (version != "-1")
                        {
                            // Versioned downloads get their own cache folder. For example, version
                            // "5" gives "\\data\\reports.mdb\\5".
                            CacheName = CacheName + "\\" + version;
                        }
                        List<string> cacheValidationErrors = new List<string>();
                        // Unlike the compressed path, no chunk size is passed for validation, and
                        // the cache extension is always ".zip.".
                        if (oAutoloaderLib.GetCacheLock(ThreadHelper, ref cacheVersion, ref oldCacheLockGuid, CacheName, fileNameOnly + ".zip.", totalChunks, version, null, ref cacheValidationErrors, false))
                        {
                            if (oldCacheLockGuid != null && oldCacheLockGuid.Length > 0)
                            {
                                WriteToCache = true;
                                m_sCacheLock = oldCacheLockGuid;
                            }
                            else if (cacheVersion != null && cacheVersion.Length > 0)
                            {
                                ReadFromCache = true;
                                m_sCacheLock = cacheVersion;
                            }
                        }
                        if (cacheValidationErrors.Count > 0)
                        {
                            LogCacheValidationErrors(cacheValidationErrors);
                        }
                    }
                    if (AllowGlobalDataCache && oAutoloaderLib.GlobalDataCacheServerInfo.IsValid(false) && !oAutoloaderLib.IsInternalUser)
                    {
                        GlobalCacheValid = oAutoloaderLib.IsGlobalDataCacheValid(fileName, totalChunks, version);
                        if (GlobalCacheValid && (!AllowDataCache || !oAutoloaderLib.DataCacheEnabled))
                        {
                            RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDUpdateStatus, ZALDETIA.AutoloaderLib.Resources.Strings.DownloadingFromGlobalCache);
                        }
                    }

                    while (success && chunkIndex <= totalChunks)
                    {
                        if (ThreadHelper.oThreadedUI.Canceled)
                            return false;

                        // Unversioned: "\\data\\reports.mdb\\reports.zip.1". Versioned "5":
                        // "\\data\\reports.mdb\\5\\reports.zip.1". The same name is used for the
                        // request and for the cache entry.
                        if (version == "-1")
                            chunkFileName = fileName + fileNameOnly + ".zip." + chunkIndex.ToString();
                        else
                            chunkFileName = fileName + "\\" + version.ToString() + fileNameOnly + ".zip." + chunkIndex.ToString();

                        // With startTimer false no timing is recorded, but the progress bar still
                        // advances and the KB totals still grow.
                        if (startTimer)
                            m_oDownloadInfo.StartTimer();

                        AutoloaderReturnCode serverStatus = AutoloaderReturnCode.Success;

                        success &= oAutoloaderLib.GetChunkedNZipped(ref fileData, chunkFileName, -1, UpdateServer, true, ReadFromCache, ref ChunkIsFromCache, out DownloadSource, ref serverStatus, GlobalCacheValid);

                        // call to retrieve file was not completed because the server is not allowing it.
                        if (serverStatus == AutoloaderReturnCode.ServerUpdating)
                        {
                            oAutoloaderLib.PostMessageToLogFile(AUTOLOADER_DISABLED_MESSAGE, "Autoloader.GetFileChunkedNZipped");
                            // if running silently, cancel autoloader from the thread process but do not show a message.
                            // if not running silently, use the thread helper to invoke the delegate for the cancel and show a message in a read-only message box.
                            if (IsSilentMode)
                            {
                                // Silent mode cancels directly from this worker thread. The other
                                // branch shows the message and routes the cancel through the UI
                                // delegate instead.
                                m_oALThreadHelper.oThreadedUI.CancelAutoloader(AutoloaderBaseCampCancelType.AutoCancel);
                            }
                            else
                            {
                                MessageBox.Show(ZALDETIA.AutoloaderLib.Resources.Strings.AutoloaderDisabledMessage, "Autoloader", MessageBoxButtons.OK, MessageBoxIcon.None);
                                RunDelegateOnThreadedUI(m_oALThreadHelper.oThreadedUI, m_oALThreadHelper.oDCancelAutoloader, new object[] { AutoloaderBaseCampCancelType.AutoCancel });
                            }
                            return false;
                        }

                        if (success)
                        {
                            double chunkSizeInKB = (double)fileData.Length / 1024;

                            if (startTimer)
                                m_oDownloadInfo.StopTimer(chunkSizeInKB);

                            m_oDownloadInfo.AddToTotalFilesKB(ChunkIsFromCache, chunkSizeInKB);


                            if (WriteToCache)
                            {
                                oAutoloaderLib.WriteFileToCache(chunkFileName, fileData);
                            }

                            if (fileStream != null)
                            {
                                // Chunks are written raw and in order, so the temp file becomes
                                // the complete zip archive. Flushing after each chunk keeps it
                                // current on disk.
                                fileStream.Write(fileData, 0, fileData.Length);
                                fileStream.Flush();
                            }

                            RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDUpdateProgressBar, null);
                            if (startTimer == true)
                            {
                                RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetPercentCompleted, m_oDownloadInfo.PercentCompleted.ToString());
                                RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetEstTimeLeft, m_oDownloadInfo.EstTimeLeft);
                                RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDSetTransferRate, m_oDownloadInfo.CurrentAvgTransferRate.ToString("f2"));
                            }
                            chunkIndex++;
                        }
                        else
                        {
                            m_oDownloadInfo.StopTimer(0);
                            oAutoloaderLib.PostMessageToLogFile("Failed getting chunk " + chunkIndex + " for file " + fileName, "Autoloader.GetFileChunkedNZipped", true);
                            // The first failed chunk ends the loop with success false. The caller
                            // may then retry into a fresh file.
                            break;
                        }
                    }

                    // The version file is written only for a complete, versioned cache fill,
                    // matching the rule in the compressed path.
                    if (success && (WriteToCache && version != null && version.Length > 0 && version != "-1"))
                    {
                        oAutoloaderLib.UpdateVersionFile(CacheName, version);
                    }
                }
            }
            catch (Exception myException)
            {
                oAutoloaderLib.PostMessageToLogFile("An exception has occurred when getting chunk " + chunkIndex + " for file " + fileName + ": " + myException.Message, "Autoloader.GetFileChunkedNZipped", true);
                success = false;
            }
            finally
            {
                if (fileStream != null)
                {
                    // The stream is closed here even though the caller also disposes it. On a
                    // retry the caller creates a new stream rather than reusing this one.
                    fileStream.Close();
                }

                // Releases the read or write lock taken above on every path, including
                // cancellation and server-refusal returns, then re-enables the cancel button.
                if (m_sCacheLock != null && m_sCacheLock.Length > 0)
                {
                    oAutoloaderLib.RemoveLock(m_sCacheLock);
                    m_sCacheLock = string.Empty;
                    RunDelegateOnThreadedUI(ThreadHelper.oThreadedUI, ThreadHelper.oDEnableCancelBtn, null);
                }

            }

            return success;

        }


    }
}
