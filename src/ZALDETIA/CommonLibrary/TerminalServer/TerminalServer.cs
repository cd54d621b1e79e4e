using System.Management;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Text;
using System.Reflection;
using System;

namespace ZALDETIA.CommonLibrary.TerminalServer
{
    /// <summary>
    /// Static helpers over the wtsapi32 and kernel32 calls. Every buffer filled by a WTSQuery call
    /// is released with WTSFreeMemory in a finally block, so an exception while reading it still
    /// frees it.
    /// </summary>
    public static class TerminalServer
    {

        /// <summary>
        /// This is never passed to the queries below. They pass IntPtr.Zero as the server handle
        /// instead.
        /// </summary>
        public const int WTS_CURRENT_SERVER_HANDLE = -1;

        /// <summary>
        /// These three values are matched against the Int32 read from a WTSClientProtocolType
        /// buffer. Any other value leaves the protocol string empty.
        /// </summary>
        public const int WTS_PROTOCOL_TYPE_CONSOLE = 0;
        public const int WTS_PROTOCOL_TYPE_ICA = 1;
        public const int WTS_PROTOCOL_TYPE_RDP = 2;

        /// <summary>
        /// Passed as the session id to get the caller's own session without knowing its number.
        /// </summary>
        public const int WTS_CURRENT_SESSION = -1;

        // Operating system product type values
        public const int VER_NT_WORKSTATION = 1;
        /// <summary>
        /// These are compared with OSVERSIONINFOEX.wProductType. Only VER_NT_WORKSTATION is tested.
        /// </summary>
        public const int VER_NT_DOMAIN_CONTROLLER = 2;
        public const int VER_NT_SERVER = 3;

        // Operating system suite values
        public const int VER_SUITE_SMALLBUSINESS = 1;
        /// <summary>
        /// These are bit flags tested against wSuiteMask with &amp;. Only TERMINAL and SINGLEUSERTS
        /// are used in the detection.
        /// </summary>
        public const int VER_SUITE_ENTERPRISE = 2;
        public const int VER_SUITE_TERMINAL = 16;
        public const int VER_SUITE_DATACENTER = 128;
        public const int VER_SUITE_SINGLEUSERTS = 256;
        public const int VER_SUITE_PERSONAL = 512;
        public const int VER_SUITE_BLADE = 1024;

        #region WinAPI
        /// <summary>
        /// The memory returned by the WTS query and enumerate calls must go back through this
        /// function, never through Marshal.FreeHGlobal.
        /// </summary>
        [DllImport("wtsapi32.dll")]
        public static extern void WTSFreeMemory(System.IntPtr ppBuffer);

        /// <summary>
        /// On success ppBuffer points at native memory that the caller must free. pBytesReturned is
        /// the size of that buffer in bytes.
        /// </summary>
        [DllImport("wtsapi32.dll")]
        public static extern bool WTSQuerySessionInformation(System.IntPtr hServer, int sessionId, WTSInfoClass wtsInfoClass, out System.IntPtr ppBuffer, out uint pBytesReturned);

        // API Declarations

        [DllImport("wtsapi32.dll")]
        public static extern bool WTSEnumerateSessions(System.IntPtr hServer, int reserved, int vesrion, out System.IntPtr ppBuffer, out uint pBytesReturned);

        /// <summary>
        /// pServerName and pUserName are passed as raw pointers, so the callers build them with
        /// Marshal.StringToBSTR.
        /// </summary>
        [DllImport("wtsapi32.dll")]
        public static extern bool WTSQueryUserConfig(System.IntPtr pServerName, System.IntPtr pUserName, WTS_CONFIG_CLASS wtsInfoClass, out System.IntPtr ppBuffer, out uint pBytesReturned);

        /// <summary>
        /// pCount is the number of WTS_SERVER_INFO records in the returned array, not a byte count.
        /// </summary>
        [DllImport("wtsapi32.dll")]
        public static extern bool WTSEnumerateServers(System.IntPtr pDomainName, uint Reserved, uint Version, out System.IntPtr ppServerInfo, out uint pCount);

        /// <summary>
        /// Declared but not called anywhere in this class.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int WTSGetActiveConsoleSessionId();

        /// <summary>
        /// dwOSVersionInfoSize must be set to the struct size before the call, or the call fails.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

        /// <summary>
        /// pathLength is in-out: it goes in as the buffer capacity and comes back as the length
        /// written.
        /// </summary>
        [DllImport("shlwapi.dll", SetLastError = true)]
        public static extern int PathCreateFromUrl([In] string url,
        [Out] StringBuilder path, [In][Out] ref uint pathLength, [In] UInt32 reserved);
        #endregion

        #region Helper Functions

        #region GetTrueBaseDirectory

        /// <summary>
        /// Turns the CodeBase URL of the assembly holding ZALDETIABox into a local file path, then
        /// returns the folder it sits in.
        /// </summary>
        public static string GetTrueBaseDirectory()
        {
            string s = Assembly.GetAssembly(typeof(ZALDETIABox)).CodeBase;

            //a Uri can only handle 259 characters
            var output_length = 260u;

            // The capacity must agree with output_length, because the native call trusts that
            // value as the buffer size.
            StringBuilder result = new StringBuilder(260);

            // The return code is ignored. If conversion fails, result stays empty and FileInfo
            // below is built from an empty string.
            PathCreateFromUrl(s, result, ref output_length, 0);

            // Return the directory of the fileinfo
            return new System.IO.FileInfo(result.ToString()).Directory.FullName;

        }

        #endregion

        #region Terminal Session

        /// <summary>
        /// When set, IsTerminalSession returns true without computing anything or filling the
        /// cache.
        /// </summary>
        public static bool ForceTerminalSessionForTesting = false;

        /// <summary>
        /// Null means not yet computed. Once set, it holds for the life of the AppDomain and is
        /// never reset here.
        /// </summary>
        internal static Nullable<bool> CachedIsTerminalSessionResult;

        /// <summary>
        /// Should use this function to determine, when at all possible, if the
        /// caller is running in a terminal server session or not.
        /// This way, we can cache the value, because it never changes during the lifetime
        /// of the apposition - instead of spamming the CLR continuously asking for system info.
        /// NOTE: this is not thread safe, and the cached value is cached per appdomain.  It is
        /// only meant for IsTerminalSession.
        /// </summary>
        public static bool IsTerminalSession()
        {
            //Force a terminal session for testing.... to test GetSystemMetrics etc....
            //would be nice to mock it up instead!
            if (ForceTerminalSessionForTesting)
            {
                // This returns before the cache check, so flipping the flag back to false reverts
                // to the real or cached answer.
                return true;
            }

            // Two threads racing here can both run the detection. Both store the same result, so
            // the only cost is repeated work.
            if (!CachedIsTerminalSessionResult.HasValue)
            {
                CachedIsTerminalSessionResult = IsTerminalSession_Private();
            }

            return CachedIsTerminalSessionResult.Value;
        }

        /// <summary>
        /// Runs a chain of checks in order, and each one can rule out a terminal session early.
        /// Only if none does is SM_REMOTESESSION consulted.
        /// </summary>
        private static bool IsTerminalSession_Private()
        {
            // Terminal services and the Windows APIs below exist on Windows only: elsewhere (Mono on
            // Linux) there is no terminal session.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return false;
            }

            // We emphatically do NOT use System.Windows.Forms.SystemInformation.TerminalServerSession - it is a buggy abomination
            // and fails to detect some types of terminal session. (thanks microsoft!)

            {
                // The struct must be freshly built with its size field set, or GetVersionEx
                // rejects it.
                OSVERSIONINFOEX version = new OSVERSIONINFOEX();
                version.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
                if (!GetVersionEx(ref version))
                {
                    // the function is not supported by the version of the os we are running on
                    throw new Exception("GetVersionEx is not supported on this operating system");
                }


                // Any workstation product type is treated as "not terminal" whatever
                // GetSystemMetrics would say.
                if (version.wProductType == VER_NT_WORKSTATION)
                {
                    //workstation os, so cant be running terminal services session
                    return false;
                }

                // Both masks are single bits, so "& mask == mask" is simply a bit test.
                if ((version.wSuiteMask & VER_SUITE_TERMINAL) != VER_SUITE_TERMINAL)
                {
                    //we are running on server operating system, but not with terminal services installed
                    return false;
                }

                // This checks for single user session type, i.e. remote desktop - this is rarely used.
                if ((version.wSuiteMask & VER_SUITE_SINGLEUSERTS) == VER_SUITE_SINGLEUSERTS)
                {
                    //this is terminal services in remote administration mode (formerly also known as single user terminal services)
                    return false;
                }

                // Four separate places are checked for the same marker string: the current
                // directory, the entry assembly, the StartInfo working directory and the main
                // module. A match in any of them forces false.
                if (System.IO.Directory.GetCurrentDirectory().ToUpper().Contains("WTSPARADIGMMANAGER"))
                {
                    return false;
                }

                // GetEntryAssembly can be null, for example when called from unmanaged code, hence
                // the guard before reading Location.
                if (Assembly.GetEntryAssembly() != null && Assembly.GetEntryAssembly().Location.ToUpper().Contains("WTSPARADIGMMANAGER"))
                {
                    return false;
                }

                //Check the working directory of the current process as well...
                try
                {
                    // The Process calls can throw, for example on MainModule when access is
                    // denied. The empty catch lets the method fall through to GetSystemMetrics.
                    if (Process.GetCurrentProcess().StartInfo != null && Process.GetCurrentProcess().StartInfo.WorkingDirectory.ToUpper().Contains("WTSPARADIGMMANAGER"))
                    {
                        return false;
                    }

                    if (Process.GetCurrentProcess().MainModule.FileName.ToUpper().Contains("WTSPARADIGMMANAGER"))
                    {
                        return false;
                    }
                }
                catch
                {
                }



            }

            // We use GetSystemMetrics - it is the https://msdn.microsoft.com/en-us/library/windows/desktop/ms724385(v=vs.85).aspx
            const int SM_REMOTESESSION = 0x1000; // This system metric is used in a Terminal Services environment. If the calling process is associated with a Terminal Services client session, the return value is nonzero. If the calling process is associated with the Terminal Services console session, the return value is 0.Windows Server 2003 and Windows XP:  The console session is not necessarily the physical console - see WTSGetActiveConsoleSessionId for more information
            // Reached only on a server OS with the terminal suite bit set and none of the
            // exclusions hit. Any nonzero metric counts as remote.
            return UIHelper.GetSystemMetrics(SM_REMOTESESSION) != 0;

        }

        #endregion

        #region Terminal Server

        /// <summary>
        /// Returns TS client dir.
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <returns>String containing dir</returns>
        public static string GetTSClientDir(int sessionID)
        {
            // Starts at Zero so that the finally block frees a null pointer if the query never
            // assigns it.
            IntPtr ppBuffer = IntPtr.Zero;
            uint pBytesReturned = 0;
            string strRetVal = "";

            try
            {
                // IntPtr.Zero as the server handle targets the local server. On failure the result
                // stays as the empty string.
                if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientDirectory, out ppBuffer, out pBytesReturned))
                {
                    // The text is read as ANSI because the declared import binds the ANSI entry
                    // point by default.
                    strRetVal = Marshal.PtrToStringAnsi(ppBuffer);
                }
            }
            finally
            {
                // Free memory even when there is an error
                WTSFreeMemory(ppBuffer);
            }

            // Callers cannot tell a failed query from an empty directory, since both give "".
            return strRetVal;

        }
        /// <summary>
        /// Returns TS working dir.
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <returns>String containing dir</returns>
        public static string GetTSWorkingDir(int sessionID)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            uint pBytesReturned = 0;
            string strRetVal = "";

            try
            {
                // Same pattern as GetTSClientDir. It returns "" if the query fails.
                if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSWorkingDirectory, out ppBuffer, out pBytesReturned))
                {
                    strRetVal = Marshal.PtrToStringAnsi(ppBuffer);
                }
            }
            finally
            {
                // Free memory even when there is an error
                WTSFreeMemory(ppBuffer);
            }

            return strRetVal;

        }

        /// <summary>
        /// Returns TS user name.
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <returns>String containing user name</returns>
        public static string GetTSUserName(int sessionID)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            uint pBytesReturned = 0;
            string strRetVal = "";

            try
            {
                // This name is the session's logon user. On failure the method returns "".
                if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSUserName, out ppBuffer, out pBytesReturned))
                {
                    strRetVal = Marshal.PtrToStringAnsi(ppBuffer);
                }
            }
            finally
            {
                // Free memory even when there is an error
                WTSFreeMemory(ppBuffer);
            }

            return strRetVal;
        }

        /// <summary>
        /// Returns TS domain name.
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <returns>String containing domain name</returns>
        public static string GetTSDomainName(int sessionID)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            uint pBytesReturned = 0;
            string strRetVal = "";

            try
            {
                // Returns "" on failure, and GetCurrentSessionInfo then passes that on to the
                // server enumeration.
                if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSDomainName, out ppBuffer, out pBytesReturned))
                {
                    strRetVal = Marshal.PtrToStringAnsi(ppBuffer);
                }
            }
            finally
            {
                // Free memory even when there is an error
                WTSFreeMemory(ppBuffer);
            }

            return strRetVal;

        }

        /// <summary>
        /// Returns TS client protocol type.
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <returns>String containing client protocol type</returns>
        public static string GetTSClientProtocolType(int sessionID)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            uint pBytesReturned = 0;
            string strRetVal = "";

            try
            {
                if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientProtocolType, out ppBuffer, out pBytesReturned))
                {
                    // The buffer holds a single integer. Values other than 0, 1 and 2 leave the
                    // result "".
                    switch (Marshal.ReadInt32(ppBuffer))
                    {
                        case WTS_PROTOCOL_TYPE_CONSOLE:
                            strRetVal = "Console";
                            break;
                        case WTS_PROTOCOL_TYPE_ICA:
                            strRetVal = "ICA";
                            break;
                        case WTS_PROTOCOL_TYPE_RDP:
                            strRetVal = "RDP";
                            break;
                    }
                }
            }
            finally
            {
                // Free memory even when there is an error
                WTSFreeMemory(ppBuffer);
            }

            return strRetVal;
        }

        /// <summary>
        /// Returns TS client product ID.
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <returns>String containing client product ID</returns>
        public static string GetTSClientProductId(int sessionID)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            uint pBytesReturned = 0;
            string strRetVal = "";

            try
            {
                // The product id is read as a string, the same way as the other text queries.
                if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientProductId, out ppBuffer, out pBytesReturned))
                {
                    strRetVal = Marshal.PtrToStringAnsi(ppBuffer);
                }
            }
            finally
            {
                // Free memory even when there is an error
                WTSFreeMemory(ppBuffer);
            }

            return strRetVal;

        }
        /// <summary>
        /// Returns TS client name.
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <returns>String containing client name</returns>
        public static string GetTSClientName(int sessionID)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            uint pBytesReturned = 0;
            string strRetVal = "";

            try
            {
                // On success this is the client machine name.
                if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientName, out ppBuffer, out pBytesReturned))
                {
                    strRetVal = Marshal.PtrToStringAnsi(ppBuffer);
                }
            }
            finally
            {
                // Free memory even when there is an error
                WTSFreeMemory(ppBuffer);
            }

            return strRetVal;
        }
        /// <summary>
        /// Returns TS client display.
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <returns>String containing client display</returns>
        public static WTS_CLIENT_DISPLAY GetTSClientDisplay(int sessionID)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            uint pBytesReturned = 0;
            WTS_CLIENT_DISPLAY displayInfo = new WTS_CLIENT_DISPLAY();
            Type structType = typeof(WTS_CLIENT_DISPLAY);

            try
            {
                // On failure the default struct, with all fields zero, is returned.
                if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientDisplay, out ppBuffer, out pBytesReturned))
                {
                    // PtrToStructure copies the data into a managed value before the buffer is
                    // freed.
                    displayInfo = (WTS_CLIENT_DISPLAY)Marshal.PtrToStructure(ppBuffer, structType);
                }
            }
            finally
            {
                // Free memory even when there is an error
                WTSFreeMemory(ppBuffer);
            }

            return displayInfo;
        }
        /// <summary>
        /// Returns TS client IP Address.
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <returns>String containing client Host Name</returns>
        public static string GetTSClientAddress(int sessionID)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            uint pBytesReturned = 0;
            StringBuilder sbRetVal = new StringBuilder();
            WTS_CLIENT_ADDRESS clientAddress = new WTS_CLIENT_ADDRESS();
            Type byteType = typeof(byte);
            Type intType = typeof(UInt32);
            int byteSize = Marshal.SizeOf(byteType);
            int intSize = Marshal.SizeOf(intType);
            int i;
            IntPtr tempPtr;

            try
            {
                if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientAddress, out ppBuffer, out pBytesReturned))
                {
                    // The array gets pBytesReturned - 1 bytes copied from the start of the buffer,
                    // so the first 4 bytes are the AddressFamily value and not address bytes.
                    clientAddress.Address = new byte[pBytesReturned - 1];
                    tempPtr = IntPtr.Add(ppBuffer, 0);
                    // The family is read without advancing tempPtr, so the byte copy below starts
                    // at offset 0 as well.
                    clientAddress.AddressFamily = (UInt32)Marshal.ReadInt32(tempPtr);
                    for (i = 0; i < pBytesReturned - 1; i++)
                    {
                        clientAddress.Address[i] = Marshal.ReadByte(tempPtr);
                        tempPtr = IntPtr.Add(tempPtr, byteSize);
                    }
                    sbRetVal.Append(clientAddress.Address[6].ToString());
                    sbRetVal.Append(".");
                    sbRetVal.Append(clientAddress.Address[7].ToString());
                    sbRetVal.Append(".");
                    sbRetVal.Append(clientAddress.Address[8].ToString());
                    sbRetVal.Append(".");
                    sbRetVal.Append(clientAddress.Address[9].ToString());
                }
            }
            finally
            {
                // Free memory even when there is an error
                WTSFreeMemory(ppBuffer);
            }
            return sbRetVal.ToString();

        }
        /// <summary>
        /// Returns TS server name list.
        /// </summary>
        /// <param name="DomainName">Domain name</param>
        /// <returns>String containing server name list</returns>
        public static string GetTSServerNameList(string DomainName)
        {
            // The BSTR allocated here is never freed in this method. A null DomainName throws on
            // ToString.
            IntPtr psw = Marshal.StringToBSTR(DomainName.ToString());
            uint retPwstrCount = 0;
            IntPtr ppServerInfo = IntPtr.Zero;
            StringBuilder sbRetVal = new StringBuilder();

            // Version must be 1 and Reserved 0 for this call.
            if (WTSEnumerateServers(psw, 0, 1, out ppServerInfo, out retPwstrCount))
            {
                WTS_SERVER_INFO[] serverInfo = new WTS_SERVER_INFO[retPwstrCount];
                Type structType = typeof(WTS_SERVER_INFO);
                int iStructSize = Marshal.SizeOf(structType);
                int icount = (int)retPwstrCount;
                // The records are walked by raw address, stepping by the marshalled struct size.
                // With a 16-byte struct, record 2 starts at base + 32.
                long ptrVal = ppServerInfo.ToInt64();

                for (int i = 0; i <= icount - 1; i++)
                {
                    serverInfo[i] = (WTS_SERVER_INFO)Marshal.PtrToStructure((IntPtr)ptrVal, structType);
                    ptrVal += iStructSize;
                    // Each server name is followed by "\n", so several servers give "a\nb\n".
                    sbRetVal.Append(serverInfo[i].pServerName.ToString() + "\n");
                }
            }

            return sbRetVal.ToString();
        }
        /// <summary>
        /// Returns TS client Terminal Server Home directory.
        /// </summary>
        /// <param name="ServerName">Server name</param>
        /// <param name="UserName">User name</param>
        /// <returns>String containing client Terminal Server Home directory</returns>
        public static string GetTSClientTerminalServerHomeDir(string ServerName, string UserName)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            uint pBytesReturned = 0;
            // Both arguments are dereferenced, so null for either one throws before any native
            // call.
            string strServername = ServerName.ToString();
            string strUserName = UserName.ToString();
            IntPtr psw = Marshal.StringToBSTR(strServername);
            IntPtr pUserName = Marshal.StringToBSTR(strUserName);
            StringBuilder sbRetVal = new StringBuilder("");


            // GetCurrentSessionInfo passes the first name from the server list as ServerName, and
            // that string goes to the native call.
            if (WTSQueryUserConfig(psw, pUserName, WTS_CONFIG_CLASS.WTSUserConfigTerminalServerHomeDir, out ppBuffer, out pBytesReturned))
            {
                // The directory string is appended once when any bytes are returned.
                if (pBytesReturned > 0)
                {
                    sbRetVal.Append(Marshal.PtrToStringAnsi(ppBuffer) + "\n");
                }
            }

            return sbRetVal.ToString();
        }

        /// <summary>
        /// Returns a TSEssionInfo that describes the current process.
        /// Returns null if the process is NOT running under TerminalServices
        /// </summary>
        public static TerminalServerSessionInfo GetCurrentSessionInfo()
        {

            // This is the first of two separate native buffers in this method, and each is freed
            // on its own.
            IntPtr ppCurrentSessionID = IntPtr.Zero;
            uint pCurrentSessionBytes;

            int currentSessionID;
            try
            {
                // The bool result is ignored. A failed query is noticed only if ReadInt32 on a
                // zero pointer throws.
                WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION, WTSInfoClass.WTSSessionId, out ppCurrentSessionID, out pCurrentSessionBytes);
                currentSessionID = Marshal.ReadInt32(ppCurrentSessionID);
            }
            catch
            {
                //Probably not running under terminal services at all
                return null;
            }
            finally
            {
                // This runs even on the early return null path, since finally always executes.
                WTSFreeMemory(ppCurrentSessionID);
                ppCurrentSessionID = IntPtr.Zero;
            }

            //^ whew. That works just fine across consecutive versions (totally!) of the .net framework

            TerminalServerSessionInfo returnValue = new TerminalServerSessionInfo();
            IntPtr ppSessionInfo = IntPtr.Zero;
            uint pCount = 0;

            // The result is ignored. On failure pCount stays 0, so the loop does nothing and the
            // method returns null.
            WTSEnumerateSessions(IntPtr.Zero, 0, 1, out ppSessionInfo, out pCount);

            WTS_SESSION_INFO[] sessionInfo = new WTS_SESSION_INFO[pCount];
            Type structType = typeof(WTS_SESSION_INFO);
            int iStructSize = Marshal.SizeOf(structType);
            int count = (int)pCount;
            long ptrVal = ppSessionInfo.ToInt64();
            int i = 0;
            bool foundSessionInfo = false;
            // The loop stops on a match without incrementing i, so i then indexes the matching
            // entry for the State read below.
            while (i < count && !foundSessionInfo)
            {
                sessionInfo[i] = (WTS_SESSION_INFO)Marshal.PtrToStructure((IntPtr)ptrVal, structType);
                ptrVal += iStructSize;

                if (sessionInfo[i].sessionID == currentSessionID)
                {
                    foundSessionInfo = true;
                }
                else
                {
                    i++;
                }
            }

            //Must have found it, it WAS the current session! This branch is just for the compiler warning...
            if (!foundSessionInfo)
            {
                // Returning here skips WTSFreeMemory(ppSessionInfo).
                return null;
            }

            returnValue.SessionID = currentSessionID.ToString();
            // State comes from the enumerated record, while every other field below comes from a
            // separate query per field.
            returnValue.ConnectionState = sessionInfo[i].State.ToString();
            returnValue.UserName = GetTSUserName(currentSessionID);
            returnValue.WinStationName = GetTSClientName(currentSessionID);
            returnValue.DomainName = GetTSDomainName(currentSessionID);
            returnValue.ProtocolType = GetTSClientProtocolType(currentSessionID);
            returnValue.ClientProductID = GetTSClientProductId(currentSessionID);
            returnValue.ClientDisplay = GetTSClientDisplay(currentSessionID);
            returnValue.ClientAddress = GetTSClientAddress(currentSessionID);
            returnValue.ClientDir = GetTSClientDir(currentSessionID);
            // ServerList depends on DomainName and HomeDir depends on ServerList, so these three
            // assignments must stay in this order.
            returnValue.ServerList = GetTSServerNameList(returnValue.DomainName);
            returnValue.HomeDir = GetTSClientTerminalServerHomeDir(returnValue.ServerList.Split('\n')[0], returnValue.UserName);
            returnValue.WorkingDir = GetTSWorkingDir(currentSessionID);

            // The array buffer is freed only after sessionInfo has been copied out of it.
            WTSFreeMemory(ppSessionInfo);



            return returnValue;
        }

        #endregion

        #endregion
    }



    /// <summary>
    /// A plain container filled by GetCurrentSessionInfo. All fields are public and mutable.
    /// </summary>
    public class TerminalServerSessionInfo
    {
        public string SessionID;
        public string ConnectionState;
        public string UserName;
        public string WinStationName;
        public string DomainName;
        public string ProtocolType;
        public string ClientProductID;
        public WTS_CLIENT_DISPLAY ClientDisplay;
        public string ClientAddress;
        public string ClientDir;
        public string HomeDir;
        public string ServerList;
        public string WorkingDir;

        /// <summary>
        /// This is a shallow field copy. The strings are immutable, and ClientDisplay is a struct,
        /// so it is copied by value.
        /// </summary>
        public TerminalServerSessionInfo(TerminalServerSessionInfo clone)
        {
            this.SessionID = clone.SessionID;
            this.ConnectionState = clone.ConnectionState;
            this.UserName = clone.UserName;
            this.WinStationName = clone.WinStationName;
            this.DomainName = clone.DomainName;
            this.ProtocolType = clone.ProtocolType;
            this.ClientProductID = clone.ClientProductID;
            this.ClientDisplay = clone.ClientDisplay;
            this.ClientAddress = clone.ClientAddress;
            this.ClientDir = clone.ClientDir;
            this.HomeDir = clone.HomeDir;
            this.ServerList = clone.ServerList;
            this.WorkingDir = clone.WorkingDir;
        }

        public TerminalServerSessionInfo()
        {
        }

        public override string ToString()
        {
            StringBuilder sReturn = new StringBuilder("");
            sReturn.Append("Session ID\t\t:" + this.SessionID + "\n");
            sReturn.Append("Connection State\t\t:" + this.ConnectionState + "\n");
            sReturn.Append("User Name\t\t:" + this.UserName + "\n");
            sReturn.Append("WinStationName\t\t:" + this.WinStationName + "\n");
            sReturn.Append("Domain Name\t\t:" + this.DomainName + "\n");
            sReturn.Append("Protocol\t\t:" + this.ProtocolType + "\n");
            sReturn.Append("Product ID\t\t:" + this.ClientProductID + "\n");
            // ClientDisplay prints through the struct's own ToString.
            sReturn.Append("Display\t\t\t:" + this.ClientDisplay + "\n");
            sReturn.Append("IP Address\t\t:" + this.ClientAddress + "\n");
            sReturn.Append("Directory\t\t:" + this.ClientDir + "\n");
            sReturn.Append("HomeDir\t\t\t:" + this.HomeDir + "\n");
            sReturn.Append("ServerList\t\t:" + this.ServerList + "\n");
            sReturn.Append("Working Dir\t\t:" + this.WorkingDir + "\n");
            return sReturn.ToString();
        }

        public void Clear()
        {
            this.SessionID = "";
            this.ConnectionState = "";
            this.UserName = "";
            this.WinStationName = "";
            this.DomainName = "";
            this.ProtocolType = "";
            this.ClientProductID = "";
            // The display struct is reset to its default, because a struct cannot be set to "".
            this.ClientDisplay = new WTS_CLIENT_DISPLAY();
            this.ClientAddress = "";
            this.ClientDir = "";
            this.HomeDir = "";
            this.ServerList = "";
            this.WorkingDir = "";

        }

    }



}
