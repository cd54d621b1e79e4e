// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>A machine group.</summary>
    [Serializable]
    public class MachineGroup
    {
        public int GroupID { get; set; }
        public string GroupName { get; set; }
    }
}
