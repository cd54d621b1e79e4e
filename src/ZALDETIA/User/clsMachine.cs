// Missing type of the server data layer (part 048), written from its callers.
using System;

namespace ZALDETIA.User
{
    /// <summary>
    /// Machines known to the server. The web application records its entries under one fixed
    /// machine ID.
    /// </summary>
    public class clsMachine
    {
        public static readonly Guid WEB_BRABEREN_MACHINE_ID = new Guid("5b1f0c3e-7a42-4c1d-9e6a-2f8d4b7c9a10");
    }
}
