using System;

namespace TelreRex
{
    /// <summary>
    /// Lead-time settings of one shipping zone: days to the branch and to the site, and the
    /// weekdays it ships on.
    /// </summary>
    public class LeadTimeVariable
    {
        public Guid ShippingZoneID { get; set; }
        public string ShipZoneName { get; set; }
        public int DaysToBranch { get; set; }
        public int DaysToSite { get; set; }
        public bool Sunday { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
    }
}
