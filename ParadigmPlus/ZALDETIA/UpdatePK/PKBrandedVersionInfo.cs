using System.Collections.Generic;

namespace ZALDETIA.UpdatePK
{
    /// <summary>
    /// A catalogue version a quote's lines use, with the brands they use it for.
    /// </summary>
    public class PKBrandedVersionInfo
    {
        public int ConfiguratorType { get; set; }
        public int PKVersion { get; set; }
        public List<int> Brands { get; set; }
    }
}
