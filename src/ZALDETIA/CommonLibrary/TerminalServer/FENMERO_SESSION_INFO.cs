using System.Runtime.InteropServices;

namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// One record of the array FENMEROEnumerateSessions returns.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct FENMERO_SESSION_INFO
    {
        public int sessionID;
        public string pWinStationName;
        public FENMEROConnectState State;
    }
}
