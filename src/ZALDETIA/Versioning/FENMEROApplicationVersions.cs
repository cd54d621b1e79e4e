using System;
using System.Collections.Generic;

namespace ZALDETIA.Versioning
{
    /// <summary>
    /// Application versions by application (assembly) name: the ones the server supports, or the
    /// ones of the program that runs.
    /// </summary>
    public class FENMEROApplicationVersions : Dictionary<string, Version>
    {
        public FENMEROApplicationVersions()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// Compares the program's versions with the server's. An application whose version differs
        /// from the server's is incompatible; one newer than the server's must be downgraded. The
        /// popup that tells of it is for users who are not manufacturers.
        /// </summary>
        public static void CheckApplicationVersion(FENMEROApplicationVersions ServerVersions, FENMEROApplicationVersions LocalVersions,
            bool Manufacturer, ref bool ForceDowngrade, ref bool NetworkShowPopup, ref bool IncompatibleVersion)
        {
            foreach (KeyValuePair<string, Version> local in LocalVersions)
            {
                Version server;
                if (!ServerVersions.TryGetValue(local.Key, out server) || server == local.Value)
                {
                    continue;
                }
                IncompatibleVersion = true;
                if (local.Value > server)
                {
                    ForceDowngrade = true;
                }
                if (!Manufacturer)
                {
                    NetworkShowPopup = true;
                }
            }
        }
    }
}
