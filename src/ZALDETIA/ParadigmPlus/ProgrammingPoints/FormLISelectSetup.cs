namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// How the line selection form of a return or contract adjustment behaves.
    /// </summary>
    public class FormLISelectSetup
    {
        /// <summary>The child quote may be saved with no lines selected.</summary>
        public bool SaveWithNoRows { get; set; }
        /// <summary>The form is read only when the parent quote is ordered.</summary>
        public bool ReadOnlyIfOrdered { get; set; }
    }
}
