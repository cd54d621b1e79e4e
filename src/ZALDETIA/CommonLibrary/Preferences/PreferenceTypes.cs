namespace ZALDETIA.CommonLibrary.Preferences
{
    /// <summary>
    /// What a preference applies to: a whole quote or one unit.
    /// </summary>
    public enum PreferenceTypes
    {
        Quote,
        Unit
    }
}
