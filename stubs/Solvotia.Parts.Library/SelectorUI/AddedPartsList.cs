// Stand-in for the added-parts list of Solvotia's selector (outside code): a part added again (same part
// number and cut length) adds its quantity to the row already there.
using System.Collections.ObjectModel;
using Solvotia.Parts.Library;

namespace SelectorUI
{
    public class AddedPartsList : ObservableCollection<PartViewModel>
    {
        public void AddPart(PartViewModel part)
        {
            decimal quantity = part.Quantity > 0 ? part.Quantity : 1;
            foreach (PartViewModel added in this)
            {
                if (added.PartNumber == part.PartNumber && added.CutLength == part.CutLength)
                {
                    added.Quantity += quantity;
                    return;
                }
            }
            Add(new PartViewModel
            {
                PartNumber = part.PartNumber,
                Description = part.Description,
                Price = part.Price,
                UOM = part.UOM,
                Quantity = quantity,
                CutLength = part.CutLength
            });
        }
    }
}
