// Stand-in for nsoftware.InQB's search component (see QBComponent.cs).
using System.ComponentModel;

namespace nsoftware.InQB
{
    public class Objsearch : QBComponent
    {
        public Objsearch() : this(null) { }

        public Objsearch(IContainer container) : base(container) { }
    }
}
