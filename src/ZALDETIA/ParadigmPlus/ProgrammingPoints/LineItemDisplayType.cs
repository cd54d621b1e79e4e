namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// What a row of the line-item list stands for (handed to the line-item control's
    /// programming points): a line, a line master, a setup charge, or a line master shown
    /// together with its only line.
    /// </summary>
    public enum LineItemDisplayType
    {
        Line,
        LineMaster,
        SetupCharge,
        Combined
    }
}
