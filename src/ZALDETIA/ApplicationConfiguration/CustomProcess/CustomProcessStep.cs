namespace ZALDETIA.ApplicationConfiguration.CustomProcess
{
    /// <summary>
    /// A step of a configured custom process.
    /// </summary>
    public class CustomProcessStep
    {
    }
}
