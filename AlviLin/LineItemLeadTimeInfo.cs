using System;

namespace AlviLin
{
    /// <summary>
    /// The lead time the lead-time API returns for one line item.
    /// </summary>
    public class LineItemLeadTimeInfo
    {
        public Guid LineItemID { get; set; }
        public int LeadTime { get; set; }
    }
}
