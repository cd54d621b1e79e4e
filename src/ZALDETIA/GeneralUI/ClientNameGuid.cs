using System;

namespace ZALDETIA.GeneralUI
{
    /// <summary>
    /// A client picked in frmSelectClient: its id and name.
    /// </summary>
    public class ClientNameGuid
    {
        public ClientNameGuid(Guid ClientID, string ClientName)
        {
            this.ClientID = ClientID;
            this.ClientName = ClientName;
        }

        public Guid ClientID { get; private set; }
        public string ClientName { get; private set; }
    }
}
