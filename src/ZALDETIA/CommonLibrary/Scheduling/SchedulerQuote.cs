/*
 * Holds one quote or order for the scheduler, with its customer and ship-to address. The
 * constructor sets every string property to empty and Status to a new Status, so readers meet no
 * null until a caller assigns one.
 */
using System;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// An open quote or order as the scheduler lists it, with its client's ship-to address.
    /// </summary>
    public class SchedulerQuote
    {
        public SchedulerQuote()
        {
            QuoteNumber = "";
            SubmittedBy = "";
            CustomerName = "";
            ShipAddress1 = "";
            ShipAddress2 = "";
            ShipAddress3 = "";
            ShipCity = "";
            ShipState = "";
            ShipZip = "";
            ShipPhone = "";
            ShipFax = "";
            // The new Status has Value 0 and an empty DisplayName until set; Status.GetDisplayName
            // gives the text for a QuoteStatus.
            Status = new Status();
        }

        public Guid QuoteID { get; set; }
        public string QuoteNumber { get; set; }
        /// <summary>
        /// Left at DateTime.MinValue until set.
        /// </summary>
        public DateTime RequestedDate { get; set; }
        public string SubmittedBy { get; set; }
        public Guid CustomerID { get; set; }
        public Status Status { get; set; }
        public string CustomerName { get; set; }
        public string ShipAddress1 { get; set; }
        public string ShipAddress2 { get; set; }
        public string ShipAddress3 { get; set; }
        public string ShipCity { get; set; }
        public string ShipState { get; set; }
        public string ShipZip { get; set; }
        public string ShipPhone { get; set; }
        public string ShipFax { get; set; }
    }
}
