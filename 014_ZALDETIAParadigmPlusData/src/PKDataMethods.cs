// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>How PK data is reached.</summary>
    public enum PKDataMethods
    {
        Database,
        DB,
        DIRECTDB,
        BackEnd,
        External,
        Host,
        LINQ,
        Local,
        LocalDatabase,
        PCCN,
        PKDriven,
        PKGENERATEDCODE,
        PKGenClass,
        PKGenerated,
        PK_VERSION_1,
        PK_VERSION_2,
        PlusPakDB,
        RaptorDB,
        Resource,
        SP,
        SQL,
        Tables,
        UseLegacyMethod,
        XML,
        eDatabaseQueries,
        ePowerKeyDriven,
        // the PK data is read from the catalogue database (the configurator's DB-driven option, 011)
        FromDB
    }
}
