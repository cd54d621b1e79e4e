namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The configuration change workflows a caller asks for.
    /// </summary>
    [System.Flags]
    public enum UserConfigurationChangeWorkflows
    {
        None = 0,
        SuggestedChanges = 1,
        AddMode = 2,
        DECMode = 4,
        GlobalChanges = 8,
        Mulling = 16,
        ChangeWindowset = 32,
        UnitChange = 64
    }
}
