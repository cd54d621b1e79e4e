// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.NameValue
{
    /// <summary>A discount code.</summary>
    public class DiscountCode
    {
        /// <summary>The discount code's ID.</summary>
        public Guid ID { get; set; }

        /// <summary>The discount in percent.</summary>
        public double Percent { get; set; }
    }
}
