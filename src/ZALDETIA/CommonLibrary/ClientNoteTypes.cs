// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>The kind of a client note; stored as numbers.</summary>
    public enum ClientNoteTypes
    {
        Manufacturer
    }
}
