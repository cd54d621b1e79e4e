using System.Runtime.InteropServices;

namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// One record of the array WTSEnumerateSessions returns.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WTS_SESSION_INFO
    {
        public int sessionID;
        public string pWinStationName;
        public WTSConnectState State;
    }
}
