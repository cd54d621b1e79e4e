using System.Runtime.InteropServices;

namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// One record of the array FENMEROEnumerateServers returns.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct FENMERO_SERVER_INFO
    {
        public string pServerName;
    }
}
