using System.Collections.Generic;

namespace ZALDETIA.UpdatePK
{
    /// <summary>
    /// The catalogue versions a quote uses.
    /// </summary>
    public class PKBrandedVersionInfoList : List<PKBrandedVersionInfo>
    {
    }
}
