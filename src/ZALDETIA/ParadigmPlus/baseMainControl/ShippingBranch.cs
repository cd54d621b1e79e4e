// Missing type of the quote header's branch list, written from its callers (the customer programming points PeldaRo, part 041).
using System;

namespace ZALDETIA.ParadigmPlus.baseMainControl
{
    /// <summary>A shipping branch as the quote header's branch box lists it (shown by its name).</summary>
    public class ShippingBranch
    {
        public Guid ID { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
