using System;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A line a setup charge was summed from.
    /// </summary>
    public class SetupChargeLineItem
    {
        public Guid LineItemID { get; set; }
    }
}
