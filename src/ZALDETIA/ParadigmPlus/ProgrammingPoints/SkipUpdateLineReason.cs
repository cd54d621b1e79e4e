namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Why a line is left out of the update to the latest PK (None: it is updated).
    /// </summary>
    public enum SkipUpdateLineReason
    {
        None,
        Locked
    }
}
