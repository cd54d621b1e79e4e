// Stand-in for Solvotia.Parts.Library.PartSelectorMainContext (outside code): the data context of the part
// selector (PartSelectorUI.PartList adds the current row's part through AddPart).
using Solvotia.Parts.Library.Management;
using SelectorUI;

namespace Solvotia.Parts.Library
{
    public class PartSelectorMainContext
    {
        private readonly PartCatalog _catalog;

        public PartSelectorMainContext(PartCatalog catalog)
        {
            _catalog = catalog;
            AddedParts = new AddedPartsList();
        }

        /// <summary>The parts the grid lists.</summary>
        public System.Collections.Generic.List<PartViewModel> Parts { get { return _catalog.Parts; } }

        public AddedPartsList AddedParts { get; private set; }

        /// <summary>Adds the part with its entered quantity (at least one) and cut length to the added parts.</summary>
        public void AddPart(PartViewModel part)
        {
            AddedParts.AddPart(part);
        }
    }
}
