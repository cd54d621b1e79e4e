// Missing type of the catalogue data layer (part 014), written from its callers.
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Option sets of ParadigmPlusAppConfig.</summary>
    public static class ParadigmPlusAppConfigSettings
    {
        /// <summary>Which databases terminal-services sessions share (flags).</summary>
        [System.Flags]
        public enum SharedDatabasesForTerminalServicesOptions
        {
            None = 0,
            PK = 1,
            PKDatabase = 2,
            NomenclatureSQLToAccess = 4,
            Allow_NFRC_To_Disk = 8
        }
    }
}
