using System;

namespace AlviLin
{
    /// <summary>
    /// One delayed-release service type from the custom configuration's ServiceTypes node.
    /// </summary>
    public class ServiceTypeSetting
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public bool IsLockout { get; set; }
        public bool IsActive { get; set; }
        public bool DisplayInDelayedReleaseForm { get; set; }
        public string SetupChargeName { get; set; }
        public bool IsTripCharge { get; set; }

        /// <summary>
        /// Shown by the service type lists bound to this object.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
