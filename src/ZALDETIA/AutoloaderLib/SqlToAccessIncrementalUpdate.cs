namespace ZALDETIA.AutoloaderLib
{
    /// <summary>One incremental update of a database copied from the server, sent in zipped chunks.</summary>
    public class SqlToAccessIncrementalUpdate
    {
        public int UpdateID { get; set; }

        public int Version { get; set; }

        public int ChunkCount { get; set; }

        /// <summary>The chunks come base64-encoded.</summary>
        public bool Base64 { get; set; }

        /// <summary>Where the downloaded zip was written.</summary>
        public string ZippedFileLocation { get; set; }
    }
}
