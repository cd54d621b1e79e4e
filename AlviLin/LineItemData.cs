/*
 * Describes one line item for a request as a plain property bag with no logic; Questions stays
 * null until a caller assigns a list.
 */
using System;
using System.Collections.Generic;

namespace AlviLin
{
    /// <summary>
    /// One line item as posted to the lead-time API (see VALDENORShared.CalculateLeadTime).
    /// </summary>
    public class LineItemData
    {
        public Guid LineItemID { get; set; }
        public Guid ClientID { get; set; }
        public float Quantity { get; set; }
        public string SKU { get; set; }
        public bool IsAlternateQuote { get; set; }
        public bool IsServiceOrder { get; set; }
        /// <summary>
        /// Not nullable, so an unset date reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CustomerDate { get; set; }
        public string CustomerDateType { get; set; }
        public int LeadTime { get; set; }
        public int BrandID { get; set; }
        public List<QuestionData> Questions { get; set; }
        public string ShippingMethod { get; set; }
        public string ShippingZone { get; set; }
        public bool ShipToJobsite { get; set; }
        public string UnitOfMeasure { get; set; }
    }
}
