namespace ZALDETIA.ApplicationObject
{
    /// <summary>
    /// How the background sync with the server runs after a login.
    /// </summary>
    public class LocalSynchronizationThreadOptions
    {
        public bool RunInBackground { get; set; }
    }
}
