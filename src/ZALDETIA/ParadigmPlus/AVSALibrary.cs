// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A PK library object.</summary>
    public abstract class AVSALibrary
    {
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        public object DebugMode { get; set; }
        public bool RemoteMode { get; set; }
        public object clientInfo { get; set; }
        public object DataAccess { get; set; }
        public ZALDETIA.User.clsUser UserObject { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        public ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; set; }
        public object InSunRoomConfigurator { get; set; }
        public abstract ALook<ABaseLook, IStandardSizeRecommendation, IStandardSizeRecommendationAward, IStandardSizeRecommendationCollection> ConstructLook(ConstructLookParameters Parameters);
        public abstract ABaseLook ConstructBaseLook(ConstructBaseLookParameters Parameters);
        public abstract void Dispose();
    }
}
