namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The workflow of one quote: its tasks and their notifications.
    /// </summary>
    public class QuoteWFInfo
    {
    }
}
