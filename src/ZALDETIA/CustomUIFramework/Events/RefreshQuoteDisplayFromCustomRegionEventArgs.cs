// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;

namespace ZALDETIA.CustomUIFramework.Events
{
    /// <summary>The payload of RefreshQuoteDisplayFromCustomRegionEvent.</summary>
    public class RefreshQuoteDisplayFromCustomRegionEventArgs : EventArgs
    {
    }
}
