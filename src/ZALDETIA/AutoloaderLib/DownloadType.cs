namespace ZALDETIA.AutoloaderLib
{
    /// <summary>How the files of a list are sent: in zipped chunks, or in chunks of a compressed file.</summary>
    public enum DownloadType
    {
        ChunkedNZipped,
        ChunkedNCompressed
    }
}
