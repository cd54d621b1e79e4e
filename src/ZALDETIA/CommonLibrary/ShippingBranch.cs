// Missing type written from its callers (customer add-ons TelreRex and WelviVex, parts 037 and 040).
using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A branch quotes ship from, with its address.</summary>
    public class ShippingBranch
    {
        public Guid ShippingBranchID { get; set; }
        public string Name { get; set; }
        /// <summary>The default branch of the sales rep it was read for.</summary>
        public bool Default { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
