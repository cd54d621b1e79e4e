// Missing type of the server data layer (part 048), written from its callers.
using System;
using ZALDETIA.ResourceSchedulingClassLibrary;

namespace ZALDETIA.ResourceSchedulingDataAccess
{
    /// <summary>The resource scheduling data access, opened on a scheduling configuration.</summary>
    public class ResourceSchedulingDataAccess
    {
        public ResourceSchedulingConfiguration Configuration { get; set; }

        public ResourceSchedulingDataAccess(ResourceSchedulingConfiguration Configuration)
        {
            this.Configuration = Configuration;
        }
    }
}
