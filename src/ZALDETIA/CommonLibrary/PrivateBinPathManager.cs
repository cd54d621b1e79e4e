// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Adds folders (PK library folders) to the places the application domain loads assemblies from.</summary>
    public static class PrivateBinPathManager
    {
        private static readonly HashSet<string> s_hsPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds the folder once; an empty path is ignored.</summary>
        public static void AddPrivateBinPath(string Path)
        {
            if (string.IsNullOrEmpty(Path))
            {
                return;
            }
            lock (s_hsPaths)
            {
                if (s_hsPaths.Add(Path))
                {
#pragma warning disable 618
                    AppDomain.CurrentDomain.AppendPrivatePath(Path);
#pragma warning restore 618
                }
            }
        }
    }
}
