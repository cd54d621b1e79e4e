using System;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// A part a work order has to have purchased before it can be built.
    /// </summary>
    public class PurchaseItem
    {
        public PurchaseItem()
        {
            ItemID = "";
            Name = "";
            Value = "";
            PONumber = "";
        }

        public string ItemID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public OrderItemStatus Status { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public string PONumber { get; set; }
    }
}
