namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// What BeforeCloseQuote tells the close to do about saving.
    /// </summary>
    public enum BeforeCloseQuoteSaveMode
    {
        ContinueSave
    }
}
