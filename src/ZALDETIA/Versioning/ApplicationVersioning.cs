using System.Reflection;

namespace ZALDETIA.Versioning
{
    /// <summary>
    /// Compares this program's version with the versions the server supports. The server tells
    /// them at sign-in; until it has (Enabled false) no comparison is made.
    /// </summary>
    public static class ApplicationVersioning
    {
        /// <summary>The versions the server supports, or null while unknown.</summary>
        public static System.Version[] ServerVersions { get; set; }

        public static bool Enabled
        {
            get { return ServerVersions != null; }
        }

        private static System.Version LocalVersion
        {
            get { return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version; }
        }

        /// <summary>True when the server supports this program's version (manufacturers alike).</summary>
        public static bool AreAllVersionsSupportedForUser(bool Manufacturer)
        {
            return !Enabled || System.Array.IndexOf(ServerVersions, LocalVersion) >= 0;
        }

        public static string BuildLocalVersioningMessage()
        {
            return "Local version: " + LocalVersion;
        }

        public static string BuildServerVersioningMessage()
        {
            return "Server versions: " + (Enabled ? string.Join(", ", System.Array.ConvertAll(ServerVersions, v => v.ToString())) : "unknown");
        }
    }
}
