// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A sales territory.</summary>
    public class SalesTerritory
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
