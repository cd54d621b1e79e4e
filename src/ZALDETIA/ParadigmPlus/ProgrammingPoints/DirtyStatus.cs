namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// How much of an open quote has changed since it was saved.
    /// </summary>
    public enum DirtyStatus
    {
        FullUpdate
    }
}
