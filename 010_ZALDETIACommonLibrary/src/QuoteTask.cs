namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A task of a quote's workflow.
    /// </summary>
    public class QuoteTask
    {
    }
}
