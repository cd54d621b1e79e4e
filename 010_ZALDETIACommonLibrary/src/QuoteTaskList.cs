namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The tasks of a quote workflow.
    /// </summary>
    public class QuoteTaskList : System.Collections.Generic.List<QuoteTask>
    {
    }
}
