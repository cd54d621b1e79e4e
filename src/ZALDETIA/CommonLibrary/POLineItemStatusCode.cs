// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A purchase-order status code (line item or header).</summary>
    public class POLineItemStatusCode
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
