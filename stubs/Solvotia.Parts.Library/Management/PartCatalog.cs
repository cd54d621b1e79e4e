// Stand-in for Solvotia's part catalogue (outside code): the parts a selector context offers.
using System.Collections.Generic;

namespace Solvotia.Parts.Library.Management
{
    public class PartCatalog
    {
        public PartCatalog(IEnumerable<PartViewModel> parts)
        {
            Parts = new List<PartViewModel>(parts);
        }

        public List<PartViewModel> Parts { get; private set; }
    }
}
