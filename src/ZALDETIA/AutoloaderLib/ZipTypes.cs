namespace ZALDETIA.AutoloaderLib
{
    /// <summary>How a downloaded file is packed: a zip archive, deflate-compressed or gzipped.</summary>
    public enum ZipTypes
    {
        Zip,
        Compression,
        GZip
    }
}
