namespace ZALDETIA.ApplicationConfiguration.CustomProcess
{
    /// <summary>
    /// A step of a custom process made at run time.
    /// </summary>
    public class CustomProcessStepDynamic
    {
    }
}
