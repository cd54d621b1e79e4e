namespace ZALDETIA.User
{
    /// <summary>The session the online sign-in gave the user (empty when signed in locally).</summary>
    public class clsSessionCookie
    {
        public string SessionID { get; set; } = string.Empty;
    }
}
