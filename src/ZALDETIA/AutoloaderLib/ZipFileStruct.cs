namespace ZALDETIA.AutoloaderLib
{
    /// <summary>A zip file sent in chunks (e.g. data.zip with the PK files), for one brand (0: the main PK).</summary>
    public struct ZipFileStruct
    {
        public string BasePath { get; set; }

        public int BrandID { get; set; }

        /// <summary>The number of chunks the file is sent in.</summary>
        public int FileChunk { get; set; }

        public long FileSize { get; set; }

        public int Version { get; set; }
    }
}
