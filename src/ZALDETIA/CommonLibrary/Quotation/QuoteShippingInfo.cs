// Missing type written from its callers (the customer programming points PeldaRo, part 041, hand it on to their charge calculations).
namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>The shipping details of a quote that changed, handed to the shipping-address hook.</summary>
    public class QuoteShippingInfo
    {
    }
}
