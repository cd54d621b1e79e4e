namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The tabs of an open quote.
    /// </summary>
    public enum QuoteTabs
    {
        Header,
        SingleLine
    }
}
