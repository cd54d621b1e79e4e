// Missing type of the configurator engine (part 011), written from its callers: the class factory that
// loads the brands' product-knowledge (PK) libraries from the PK folder and makes their objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// Loads the PK libraries the catalogue lists (PKDLLInfoByVersionList, file BaseDLLName.dll in the PK
    /// folder) and hands each request for a class to the class factories those libraries hold.
    /// </summary>
    public class ASIVSAClassFactory : IASIClassFactory, ICloneable
    {
        /// <summary>
        /// The list holds the class factories in the order their libraries were loaded.
        /// FromLibraries returns the first non-null result, so an earlier library wins when two can
        /// make the same class.
        /// </summary>
        private List<IASIClassFactory> m_lLibraryFactories = new List<IASIClassFactory>();

        public string PKLocation { get; private set; }

        /// <summary>
        /// Each call resets the factory list, so a second Initialize drops the factories loaded by
        /// an earlier call.
        /// </summary>
        public void Initialize(bool DebugMode, object p1, string PKLocation, string CompanyNamespace, string PKPath, PKDLLInfoByVersionList PKDLLList,
            int CompiledPKDLLTypes, PKDataCache PKDataCache, BrandList Brands, int PKVersion, bool Remote, bool RemoteDebug, string PrivatePath,
            bool NGENCompliantPKLoading, bool RemoveConfiguratorDirectoryFromPrivateBinPaths, PKCacheUsageOptions LogPKCacheUsage, bool IsBackupMode)
        {
            this.PKLocation = PKLocation;
            m_lLibraryFactories = new List<IASIClassFactory>();
            // The set compares paths ignoring case, so a library listed twice loads once. For
            // example, "Doors" becomes Doors.dll, and "DOORS.dll" stays DOORS.dll. These are equal
            // ignoring case, so the second Add returns false and the file is skipped.
            HashSet<string> lLoaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // A null list is treated as empty, which leaves no factories.
            foreach (PKDLLInfoByVersion oDLL in PKDLLList ?? new PKDLLInfoByVersionList())
            {
                // ".dll" is appended only when the base name does not already end with it,
                // ignoring case.
                string sFile = Path.Combine(PKLocation, oDLL.BaseDLLName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? oDLL.BaseDLLName : oDLL.BaseDLLName + ".dll");
                // Add runs before Exists, so a path whose file is absent is recorded too and
                // skipped without error on every later listing.
                if (lLoaded.Add(sFile) && File.Exists(sFile))
                {
                    AddFactoriesOf(Assembly.LoadFrom(sFile));
                }
            }
        }

        /// <summary>The class factories a PK library holds (public classes implementing IASIClassFactory).</summary>
        private void AddFactoriesOf(Assembly Library)
        {
            // GetExportedTypes returns only the library's public types.
            foreach (Type oType in Library.GetExportedTypes())
            {
                // IsAbstract also excludes interfaces, including IASIClassFactory itself. The
                // aggregator type is excluded so it never enters its own list.
                if (!oType.IsAbstract && typeof(IASIClassFactory).IsAssignableFrom(oType) && oType != typeof(ASIVSAClassFactory))
                {
                    // Activator.CreateInstance needs a public parameterless constructor. If that
                    // constructor is absent or throws, the exception leaves Initialize and the
                    // rest of the libraries are not loaded.
                    m_lLibraryFactories.Add((IASIClassFactory)Activator.CreateInstance(oType));
                }
            }
        }

        /// <summary>
        /// FromLibraries asks the factories in list order and stops at the first non-null object.
        /// It returns null when none makes the class or when the list is empty.
        /// </summary>
        private object FromLibraries(Func<IASIClassFactory, object> Create)
        {
            foreach (IASIClassFactory oFactory in m_lLibraryFactories)
            {
                object oObject = Create(oFactory);
                if (oObject != null)
                {
                    return oObject;
                }
            }
            return null;
        }

        public object GetObject(string ClassName, string Key, object MonikerAndDll, int BrandID)
        {
            return FromLibraries(f => f.GetObject(ClassName, Key, MonikerAndDll, BrandID));
        }

        public object GetObject(string ClassName, string Key, object MonikerAndDll)
        {
            return FromLibraries(f => f.GetObject(ClassName, Key, MonikerAndDll));
        }

        public object GetObject(string ClassName, object BrandID)
        {
            return FromLibraries(f => f.GetObject(ClassName, BrandID));
        }

        /// <summary>
        /// Error is overwritten by each factory asked. When no factory returns a group, the caller
        /// gets the Error of the last factory tried, or null if the list is empty.
        /// </summary>
        public AWindowGroup GetObject(string ClassName, object BrandID, out object Error)
        {
            Error = null;
            foreach (IASIClassFactory oFactory in m_lLibraryFactories)
            {
                AWindowGroup oGroup = oFactory.GetObject(ClassName, BrandID, out Error);
                if (oGroup != null)
                {
                    return oGroup;
                }
            }
            return null;
        }

        public object GetObject(string ClassName, int BrandID, out Exception Error)
        {
            // The boxed int binds to the (string, object) overload above.
            object oObject = GetObject(ClassName, BrandID);
            // The exception is returned and not thrown, and it names the PK folder and the class.
            Error = oObject == null ? new ArgumentException("No PK library in " + PKLocation + " makes " + ClassName) : null;
            return oObject;
        }

        public object Clone()
        {
            // MemberwiseClone copies PKLocation. The factory list is copied into a new list, so
            // adding to one list leaves the other unchanged, but both lists share the same factory
            // instances.
            ASIVSAClassFactory oCopy = (ASIVSAClassFactory)MemberwiseClone();
            oCopy.m_lLibraryFactories = new List<IASIClassFactory>(m_lLibraryFactories);
            return oCopy;
        }
    }
}
