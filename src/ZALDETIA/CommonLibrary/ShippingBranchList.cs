// Missing type written from its callers (customer add-on TelreRex, part 037).
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Shipping branches.</summary>
    public class ShippingBranchList : List<ShippingBranch>
    {
    }
}
