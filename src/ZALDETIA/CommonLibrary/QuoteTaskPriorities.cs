namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// How urgent a quote task is.
    /// </summary>
    public enum QuoteTaskPriorities
    {
        OVER_DUE,
        DONE
    }
}
