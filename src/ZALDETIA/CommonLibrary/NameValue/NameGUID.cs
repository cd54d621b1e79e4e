// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>A name with its GUID.</summary>
    public class NameGUID
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }
}
