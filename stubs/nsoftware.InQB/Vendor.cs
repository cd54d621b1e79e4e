// Stand-in for nsoftware.InQB's vendor component (see QBComponent.cs).
using System.ComponentModel;

namespace nsoftware.InQB
{
    public class Vendor : QBComponent
    {
        public Vendor() : this(null) { }

        public Vendor(IContainer container) : base(container) { }

        public string Address { get; set; } = "";
        public string CreditLimit { get; set; } = "";
        /// <summary>Whether the vendor read last is active.</summary>
        public bool IsActive { get; private set; }

        /// <summary>Reads the vendor with this QuickBooks ID.</summary>
        public void Get(string id)
        {
            throw RequestQuickBooks();
        }
    }
}
