/*
 * Mirrors the memory layout that GetVersionEx fills, with the fields in declared order and strings
 * as ANSI; the caller sets dwOSVersionInfoSize to the struct's marshalled size before the call.
 */
using System.Runtime.InteropServices;

namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// The kernel32 OSVERSIONINFOEX structure filled by GetVersionEx (ANSI form).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct OSVERSIONINFOEX
    {
        public int dwOSVersionInfoSize;
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
        public int dwPlatformId;
        /// <summary>
        /// Marshalled as an inline buffer of exactly 128 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
        public short wServicePackMajor;
        public short wServicePackMinor;
        public ushort wSuiteMask;
        public byte wProductType;
        public byte wReserved;
    }
}
