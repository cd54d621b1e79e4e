// Stand-in for nsoftware.InQB's company component (see QBComponent.cs).
using System.ComponentModel;

namespace nsoftware.InQB
{
    public class Company : QBComponent
    {
        public Company() : this(null) { }

        public Company(IContainer container) : base(container) { }
    }
}
