// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ResourceSchedulingClassLibrary
{
    /// <summary>Where resource scheduling keeps its data: the scheduling settings with the server connection string.</summary>
    public class ResourceSchedulingConfiguration
    {
        public string ConnectionString { get; set; }

        public ResourceSchedulingConfiguration(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        public ResourceSchedulingConfiguration(ResourceSchedulingConfiguration Settings, string ConnectionString)
            : this(ConnectionString)
        {
        }
    }
}
