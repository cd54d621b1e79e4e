// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>Names with IDs.</summary>
    [Serializable]
    public class NameIDList : List<NameID>
    {
    }
}
