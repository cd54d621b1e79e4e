// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>A name and value with its GUID.</summary>
    public class NameGuidValue
    {
        public NameGuidValue()
        {
        }
        public NameGuidValue(Guid ID, string Name, string Value)
        {
            this.ID = ID;
            this.Name = Name;
            this.Value = Value;
        }
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
