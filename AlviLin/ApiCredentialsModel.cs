namespace AlviLin
{
    /// <summary>
    /// Credentials posted as JSON to the lead-time API's authentication address.
    /// </summary>
    public class ApiCredentialsModel
    {
        public ApiCredentialsModel() { }

        public ApiCredentialsModel(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; set; }
        public string Password { get; set; }
    }
}
