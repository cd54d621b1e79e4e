namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A notification of a quote task: whom to tell, when, and what it triggers.
    /// </summary>
    public class Notification
    {
    }
}
