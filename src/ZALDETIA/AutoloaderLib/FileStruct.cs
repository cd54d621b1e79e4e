using System;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>One file of an update manifest: where it goes, its version (hash) and how it is sent.</summary>
    public struct FileStruct
    {
        /// <summary>The file's path relative to the program folder, e.g. "Data\a.mdb".</summary>
        public string FileName { get; set; }

        /// <summary>The server folder the file is fetched from.</summary>
        public string BasePath { get; set; }

        /// <summary>The file's version: the hash of its content.</summary>
        public string Version { get; set; }

        /// <summary>The server's time of the file, given to the file written here.</summary>
        public DateTime? TimeStamp { get; set; }

        /// <summary>A file that is only sent when it is not on this machine yet.</summary>
        public bool UnversionedFile { get; set; }

        public bool FileExistsOnLocalMachine { get; set; }

        /// <summary>The size of the file's chunks on the server.</summary>
        public int FileChunkSize { get; set; }

        public ZipTypes ZipType { get; set; }
    }
}
