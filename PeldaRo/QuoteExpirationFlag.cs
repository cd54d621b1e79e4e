// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace PeldaRo
{
    /// <summary>How close a quote is to its expiry (VALDENORCustomConfiguration.QuoteExpiration days after it was created).</summary>
    public enum QuoteExpirationFlag
    {
        Unspecified,
        ExpireSoon,
        Expired
    }
}
