// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>A machine.</summary>
    [Serializable]
    public class Machine
    {
        public int MachineID { get; set; }
        public string MachineName { get; set; }
        public int GroupID { get; set; }
        public string GroupName { get; set; }
    }
}
