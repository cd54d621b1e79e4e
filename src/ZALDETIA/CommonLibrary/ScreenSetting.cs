namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Whether a client has screens released with the units.
    /// </summary>
    public enum ScreenSetting
    {
        DoNotReleaseScreens,
        ReleaseScreens
    }
}
