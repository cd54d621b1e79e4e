// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The contacts of a client or ship-to address. The indexer finds a contact by its ID and gives
    /// null when the list has none with that ID.
    /// </summary>
    public class ClientContactList : List<ClientContact>
    {
        public new ClientContact this[int ClientContactID]
        {
            get { return this.Find(c => c.ClientContactID == ClientContactID); }
        }
    }
}
