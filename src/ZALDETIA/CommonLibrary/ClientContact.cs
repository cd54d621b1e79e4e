// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A contact person of a client or ship-to address.</summary>
    public class ClientContact
    {
        public int ClientContactID { get; set; }
        public string Name { get; set; }
        public string Role { get; set; }
        public string Fax { get; set; }
        public string Phone { get; set; }
        public string MobilePhone { get; set; }
        public string Email { get; set; }
        public bool SendOrderAckToThisFax { get; set; }
    }
}
