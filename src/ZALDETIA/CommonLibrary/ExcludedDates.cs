// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A day on which nothing ships.</summary>
    public class ExcludedDates
    {
        public DateTime ExcludedDay { get; set; }
    }
}
