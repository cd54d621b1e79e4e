namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// A session's connection state in WTS_SESSION_INFO (the wtsapi32 numbering).
    /// </summary>
    public enum WTSConnectState
    {
        Active,
        Connected,
        ConnectQuery,
        Shadow,
        Disconnected,
        Idle,
        Listen,
        Reset,
        Down,
        Init
    }
}
