// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>An application users and groups may be given.</summary>
    public class Applications
    {
        public Guid ApplicationID { get; set; }
        public string ApplicationName { get; set; }
    }
}
