// Stand-in for nsoftware.InQB's invoice component (see QBComponent.cs).
using System.Collections.Generic;
using System.ComponentModel;

namespace nsoftware.InQB
{
    public class Invoice : QBComponent
    {
        public Invoice() : this(null) { }

        public Invoice(IContainer container) : base(container)
        {
            LineItems = new List<InvoiceItem>();
        }

        public string BillingAddress { get; set; } = "";
        public string ShippingAddress { get; set; } = "";
        public string CustomerId { get; set; } = "";
        public string CustomerName { get; set; } = "";
        public string TransactionDate { get; set; } = "";
        public bool IsToBePrinted { get; set; }
        public string RefNumber { get; set; } = "";
        public List<InvoiceItem> LineItems { get; private set; }

        /// <summary>Adds the invoice to the open QuickBooks company.</summary>
        public void Add()
        {
            // Add always throws InQBException 600 here, unlike nsoftware InQB, which adds the
            // invoice in QuickBooks.
            throw RequestQuickBooks();
        }
    }
}
