using System;
using System.Collections.Generic;

namespace ZALDETIA.HelperClasses
{
    /// <summary>
    /// What a copy of a quote takes: the line item masters to copy (all when null) and new
    /// quantities by line item master.
    /// </summary>
    public class QuoteCopyOptions
    {
        public List<Guid> LIMsToCopy { get; set; }
        public Dictionary<Guid, float> NewLIMQuantities { get; set; }
    }
}
