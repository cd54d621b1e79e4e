namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The separately licensed modules of the program.
    /// </summary>
    public enum LicensedModules
    {
        Workflow,
        Labor
    }
}
