namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// Which session value FENMEROQuerySessionInformation returns (the numbering of the
    /// wtsapi32 session information classes).
    /// </summary>
    public enum FENMEROInfoClass
    {
        FENMEROWorkingDirectory = 2,
        FENMEROSessionId = 4,
        FENMEROUserName = 5,
        FENMERODomainName = 7,
        FENMEROClientName = 10,
        FENMEROClientDirectory = 11,
        FENMEROClientProductId = 12,
        FENMEROClientAddress = 14,
        FENMEROClientDisplay = 15,
        FENMEROClientProtocolType = 16
    }
}
