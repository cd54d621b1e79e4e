using System.Collections.Generic;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>The PK versions of brands to be taken from the data cache.</summary>
    public class CachePKVersionList : List<CachePKVersion>
    {
        /// <summary>The distinct brand PK versions, in the order of the list.</summary>
        public List<int> GetPKVersionList()
        {
            List<int> lstVersions = new List<int>();
            foreach (CachePKVersion oVersion in this)
            {
                if (!lstVersions.Contains(oVersion.BrandVersionInfo.BrandPKVersion))
                {
                    lstVersions.Add(oVersion.BrandVersionInfo.BrandPKVersion);
                }
            }
            return lstVersions;
        }
    }
}
