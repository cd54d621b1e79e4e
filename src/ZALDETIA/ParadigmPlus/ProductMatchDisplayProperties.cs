// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>How product matches are shown.</summary>
    public class ProductMatchDisplayProperties
    {
        /// <summary>The price comes from the PK's override (the match was not priced through a window group).</summary>
        public bool IsPKOverridePrice { get; set; }
        /// <summary>The price is not known yet ("to be determined").</summary>
        public bool IsTBDPrice { get; set; }
        public double OverridePrice { get; set; }

    }
}
