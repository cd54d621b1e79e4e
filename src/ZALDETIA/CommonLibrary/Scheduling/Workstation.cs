// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>A work station of the production schedule.</summary>
    [Serializable]
    public class Workstation
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public double MaxCapacity { get; set; }
        public string Description { get; set; }
        public string Dept { get; set; }
        public float CapacityUsed { get; set; }
        public string Sequence { get; set; }
    }
}
