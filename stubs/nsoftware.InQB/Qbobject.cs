// Stand-in for nsoftware.InQB's generic object component (see QBComponent.cs).
using System.ComponentModel;

namespace nsoftware.InQB
{
    public class Qbobject : QBComponent
    {
        public Qbobject() : this(null) { }

        public Qbobject(IContainer container) : base(container) { }
    }
}
