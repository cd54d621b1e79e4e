namespace ZALDETIA.AutoloaderLib
{
    /// <summary>A brand's PK version on the server, with the file lists of its ways of download.</summary>
    public class BrandVersion
    {
        public int BrandID { get; set; }

        public string BrandName { get; set; }

        /// <summary>The PK version of the brand.</summary>
        public int BrandPKVersion { get; set; }

        /// <summary>The PK version of the configurator the brand belongs to.</summary>
        public int PKVersion { get; set; }

        /// <summary>The PK version the patch files apply to; 0: no patch.</summary>
        public int BinaryDiffVersion { get; set; }

        public FileStructList PkFiles { get; set; } = new FileStructList();

        public FileStructList PkPatchFiles { get; set; } = new FileStructList();

        public FileStructList PkManualFiles { get; set; } = new FileStructList();

        public FileStructList PkManualPatchFiles { get; set; } = new FileStructList();

        public FileStructList PkUnzippedFiles { get; set; } = new FileStructList();
    }
}
