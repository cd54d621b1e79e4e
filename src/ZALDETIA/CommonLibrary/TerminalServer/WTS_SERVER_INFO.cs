using System.Runtime.InteropServices;

namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// One record of the array WTSEnumerateServers returns.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WTS_SERVER_INFO
    {
        public string pServerName;
    }
}
