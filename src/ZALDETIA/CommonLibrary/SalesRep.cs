// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A sales rep of a client (listed by the quote header's sales person box).</summary>
    public class SalesRep
    {
        public Guid SalesRepID { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
