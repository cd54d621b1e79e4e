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
        BackEnd,
        External,
        Host,
        LINQ,
        Local,
        LocalDatabase,
        PCCN,
        PKDriven,
        PKGenClass,
        PlusPakDB,
        RaptorDB,
        Resource,
        SP,
        SQL,
        UseLegacyMethod,
        XML,
        eDatabaseQueries,
        ePowerKeyDriven,
        // One way of reading the PK data has several spellings in the data layer (the local catalogue
        // tests GetWindow, GetWindowSet and GetWindowGroup each under its own), so they share one value:
        // read from the catalogue database (DB-driven; the default, and PK_VERSION_1 when no Inject.dat
        // is found), or from the code the PK library was generated with (PK-driven, PK_VERSION_2).
        FromDB = Database,
        DIRECTDB = Database,
        Tables = Database,
        PK_VERSION_1 = Database,
        PKGENERATEDCODE = PKGenClass,
        PKGenerated = PKGenClass,
        PK_VERSION_2 = PKGenClass
    }
}
