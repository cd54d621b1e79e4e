// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A parametric window of a PK library.</summary>
    public abstract class AParametric
    {
        public AVSALibrary LibraryObject { get; set; }
        public object RemoteMode { get; set; }
        public object DebugMode { get; set; }
        public object ConfigNameValues { get; set; }
        public ZALDETIA.User.clsUser UserObject { get; set; }
        public object clientInfo { get; set; }
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object Class { get; set; }
        public string Moniker { get; set; }
        public abstract object Clone();
        public abstract AParametric Clone(object LibraryObject);
    }
}
