namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Notifications of a quote task.
    /// </summary>
    public class NotificationList : System.Collections.Generic.List<Notification>
    {
    }
}
