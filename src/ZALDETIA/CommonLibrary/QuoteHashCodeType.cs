namespace ZALDETIA.CommonLibrary
{
    /// <summary>Who a quote line's hash code is made for (Hash.CalculateQuoteHashAsText).</summary>
    public enum QuoteHashCodeType
    {
        ZALDETIAWeb
    }
}
