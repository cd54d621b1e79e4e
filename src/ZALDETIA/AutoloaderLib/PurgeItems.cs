using System.Collections.Generic;
using System.IO;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>
    /// The files and folders the update purges, read from the encrypted file the autoloader names
    /// after the licence (Autoloader.LICENSE_ENC). Its encryption is the product's own and is not
    /// decoded in this build: the lists stay empty, so nothing is purged from it.
    /// </summary>
    public class PurgeItems
    {
        public List<PurgeFile> PurgeFiles { get; private set; } = new List<PurgeFile>();

        public List<PurgeFolder> PurgeFolders { get; private set; } = new List<PurgeFolder>();

        public void Load(string FileName)
        {
            PurgeFiles.Clear();
            PurgeFolders.Clear();
            // The file must be there and readable; its content is not decoded (see above).
            File.ReadAllBytes(FileName);
        }
    }
}
