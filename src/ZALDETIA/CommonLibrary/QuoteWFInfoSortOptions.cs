namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// How quote workflows are sorted.
    /// </summary>
    public enum QuoteWFInfoSortOptions
    {
    }
}
