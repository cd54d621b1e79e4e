namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// Which user setting FENMEROQueryUserConfig returns (the numbering of the wtsapi32 user
    /// configuration classes).
    /// </summary>
    public enum FENMERO_CONFIG_CLASS
    {
        FENMEROUserConfigTerminalServerHomeDir = 16
    }
}
