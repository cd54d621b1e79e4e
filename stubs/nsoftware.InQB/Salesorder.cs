// Stand-in for nsoftware.InQB's sales order component (see QBComponent.cs).
using System.Collections.Generic;
using System.ComponentModel;

namespace nsoftware.InQB
{
    public class Salesorder : QBComponent
    {
        public Salesorder() : this(null) { }

        public Salesorder(IContainer container) : base(container)
        {
            LineItems = new List<SalesOrderItem>();
        }

        public string BillingAddress { get; set; } = "";
        public string ShippingAddress { get; set; } = "";
        public string CustomerId { get; set; } = "";
        public string CustomerName { get; set; } = "";
        public string TransactionDate { get; set; } = "";
        public bool IsToBePrinted { get; set; }
        public string RefNumber { get; set; } = "";
        public List<SalesOrderItem> LineItems { get; private set; }

        /// <summary>Adds the sales order to the open QuickBooks company.</summary>
        public void Add()
        {
            // Add always throws InQBException 600 here, unlike nsoftware InQB, which adds the
            // sales order in QuickBooks.
            throw RequestQuickBooks();
        }
    }
}
