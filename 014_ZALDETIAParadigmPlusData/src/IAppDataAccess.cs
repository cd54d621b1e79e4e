// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>The catalogue (PK) data access the configurator works through; LocalDataAccess and RemoteDataAccess implement it.</summary>
    public interface IAppDataAccess
    {
        ConfigNameValue ConfigNameValues { get; }
        string UserSecurityXML { get; }
        ZALDETIA.User.clsUser UserObject { get; }
        string WorkingPath { get; set; }
        bool DebugMode { get; set; }
        string OperatingPath { get; set; }
        string AppDomainPrivatePath { get; set; }
        object PKDataCache { set; }
        PricingVersions PricingVersion { get; set; }
        string AppPath { get; set; }
        string AppMDBPath { get; set; }
        string AppImagesPath { get; set; }
        string ConfiguratorPath { get; set; }
        string PKPath { get; set; }
        string PKMDBPath { get; set; }
        bool InSunRoomConfigurator { get; set; }
        string ConfiguratorImagesPath { get; set; }
        object GetLibrary();
        void GeneratePKCache(PKDataCache cache, List<PKDLLTypes> exclusions, PKDLLInfoByVersionList dllList, List<int> alreadyCached);
        void Dispose();
    }
}
