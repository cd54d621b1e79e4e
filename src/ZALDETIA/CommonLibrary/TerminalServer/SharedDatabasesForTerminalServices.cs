using System;

namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// Which databases a terminal server shares from the application folder instead of each
    /// user's own copy (an application configuration setting; flags combine).
    /// </summary>
    [Flags]
    public enum SharedDatabasesForTerminalServices
    {
        None = 0,
        /// <summary>The PK (ParadigmPlus) database: BrandsHelper.GetBrands reads brands from the shared copy.</summary>
        PK = 1
    }
}
