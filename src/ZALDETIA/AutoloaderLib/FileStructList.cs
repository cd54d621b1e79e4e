using System.Collections.Generic;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>The files of a manifest, all sent the same way.</summary>
    public class FileStructList : List<FileStruct>
    {
        public DownloadType DownloadType { get; set; }
    }
}
