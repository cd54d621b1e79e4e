using System;
using ZALDETIA.ApplicationObject;

namespace ResourceScheduling.CustomUI
{
    /// <summary>What the resource scheduling screen hands the modules of its custom regions.</summary>
    public class ResourceSchedulingCustomUIParameters
    {
        public clsApplicationObject AppObject { get; set; }

        public Guid UserID { get; set; }
    }
}
