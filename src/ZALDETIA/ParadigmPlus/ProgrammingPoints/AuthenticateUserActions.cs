namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// What AuthenticateUser tells the login to do.
    /// </summary>
    public enum AuthenticateUserActions
    {
        ContinueWithBuiltInAuthentication
    }
}
