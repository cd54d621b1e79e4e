/*
 * Holds the session client's screen resolution and colour depth in declared order, and ToString
 * joins the three values with "x".
 */
using System.Runtime.InteropServices;

namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// The client's display as WTSQuerySessionInformation(WTSClientDisplay) returns it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WTS_CLIENT_DISPLAY
    {
        public int HorizontalResolution;
        public int VerticalResolution;
        public int ColorDepth;

        public override string ToString()
        {
            // A 1920 by 1080 display at 32 bits gives "1920x1080x32".
            return HorizontalResolution + "x" + VerticalResolution + "x" + ColorDepth;
        }
    }
}
