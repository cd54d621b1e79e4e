namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// How quote tasks are sorted.
    /// </summary>
    public enum QuoteTaskSortOptions
    {
        ByUrgency
    }
}
