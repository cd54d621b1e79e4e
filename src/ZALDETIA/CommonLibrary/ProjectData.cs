// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A project (a group of quotes) with its configuration answers.</summary>
    public class ProjectData
    {
        public string ProjectName { get; set; }
        public string OpportunityID { get; set; }
    }
}
