// Stand-in for nsoftware.InQB's customer component (see QBComponent.cs).
using System.ComponentModel;

namespace nsoftware.InQB
{
    public class Customer : QBComponent
    {
        public Customer() : this(null) { }

        public Customer(IContainer container) : base(container)
        {
            CreditCard = new CreditCard();
        }

        public string BillingAddress { get; set; } = "";
        public string ShippingAddress { get; set; } = "";
        public string CreditLimit { get; set; } = "";
        public CreditCard CreditCard { get; set; }

        /// <summary>Reads the customer with this QuickBooks ID.</summary>
        public void Get(string id)
        {
            throw RequestQuickBooks();
        }

        /// <summary>Reads the customer with this name.</summary>
        public void GetByName(string name)
        {
            throw RequestQuickBooks();
        }
    }
}
