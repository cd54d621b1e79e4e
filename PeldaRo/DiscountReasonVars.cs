// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;

namespace PeldaRo
{
    /// <summary>
    /// The dealer price edits of a quote waiting to be logged when it is saved: (line ID or
    /// Guid.Empty for the quote discount, price before, price after), with the reason the user gave.
    /// </summary>
    public class DiscountReasonVars
    {
        public List<Tuple<Guid, double, double>> LineItemBeforeAndAfterPriceList { get; } = new List<Tuple<Guid, double, double>>();
        public string DiscountReasonCategory { get; set; }
        public string DiscountReason { get; set; }
    }
}
