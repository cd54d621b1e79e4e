// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>An order type; ID -1 until saved.</summary>
    public class OrderType
    {
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public bool IsDefault { get; set; }
        public int HardcodedType { get; set; }
        public Guid SecuritySetting { get; set; }
    }
}
