// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>Groups a quote's line items by lead time for the ship-date restrictions.</summary>
    public static class ShipDateExclusionsStatic
    {
        /// <summary>Adds each line item of the master that has a lead time to the list of its lead time (days).</summary>
        public static void GetLeadTimeDaysToLineItems(clsLineItemMaster LineItemMaster, SortedList<int, List<Guid>> LeadTimeDays)
        {
            foreach (clsLineItem oLineItem in LineItemMaster.LineItems)
            {
                if (oLineItem.LeadTime <= 0)
                    continue;
                List<Guid> alLineItems;
                if (!LeadTimeDays.TryGetValue(oLineItem.LeadTime, out alLineItems))
                {
                    alLineItems = new List<Guid>();
                    LeadTimeDays.Add(oLineItem.LeadTime, alLineItems);
                }
                alLineItems.Add(oLineItem.LineItemID);
            }
        }
    }
}
