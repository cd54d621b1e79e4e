// Missing type of the catalogue data layer (part 014), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A WorkCenter of the production schedule.</summary>
    public abstract class AWorkCenter
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public object MaxCapacity { get; set; }
        public string Description { get; set; }
        public string Dept { get; set; }
    }
}
