namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// Which user setting WTSQueryUserConfig returns (the numbering of the wtsapi32 user
    /// configuration classes).
    /// </summary>
    public enum WTS_CONFIG_CLASS
    {
        WTSUserConfigTerminalServerHomeDir = 16
    }
}
