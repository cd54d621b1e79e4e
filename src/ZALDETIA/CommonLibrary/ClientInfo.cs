// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>The client (dealer) the software runs for.</summary>
    [Serializable]
    public class ClientInfo
    {
        public System.Guid ClientID { get; set; }
        public string IntegrationID { get; set; }
        public string IntegrationID2 { get; set; }
        public ClientGroupingList Groupings { get; set; }
        /// <summary>Whether the client's screens ship apart from their units (read by the line ship dates).</summary>
        public ScreenSetting ReleaseScreensOption { get; set; }
    }
}
