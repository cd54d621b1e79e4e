namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// Which session value WTSQuerySessionInformation returns (the numbering of the
    /// wtsapi32 session information classes).
    /// </summary>
    public enum WTSInfoClass
    {
        WTSWorkingDirectory = 2,
        WTSSessionId = 4,
        WTSUserName = 5,
        WTSDomainName = 7,
        WTSClientName = 10,
        WTSClientDirectory = 11,
        WTSClientProductId = 12,
        WTSClientAddress = 14,
        WTSClientDisplay = 15,
        WTSClientProtocolType = 16
    }
}
