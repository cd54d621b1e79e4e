namespace ZALDETIA.AutoloaderLib
{
    /// <summary>A file or folder the update removes from the program folder.</summary>
    public class FileInfoToDelete
    {
        public FileInfoToDelete(string FullName, bool IsFile)
            : this(FullName, IsFile, true)
        {
        }

        /// <param name="BackUp">false for the items of the purge list.</param>
        public FileInfoToDelete(string FullName, bool IsFile, bool BackUp)
        {
            this.FullName = FullName;
            this.IsFile = IsFile;
            this.BackUp = BackUp;
        }

        public string FullName { get; private set; }

        public bool IsFile { get; private set; }

        public bool BackUp { get; private set; }
    }
}
