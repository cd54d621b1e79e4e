namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The login of a program start that signs in another way (user name from the command line),
    /// shown to BeforeLaunchBraberen.
    /// </summary>
    public class AlternateLoginProcessData
    {
    }
}
