// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.CustomUIFramework.Events
{
    /// <summary>Published by a customisation when the quote on screen must be shown again (its lines changed).</summary>
    public class RefreshQuoteDisplayFromCustomRegionEvent : CustomUIEvent<RefreshQuoteDisplayFromCustomRegionEventArgs>
    {
    }
}
