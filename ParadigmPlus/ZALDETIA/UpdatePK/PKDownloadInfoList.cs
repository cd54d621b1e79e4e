using System.Collections.Generic;

namespace ZALDETIA.UpdatePK
{
    /// <summary>
    /// Catalogue versions to download.
    /// </summary>
    public class PKDownloadInfoList : List<PKDownloadInfo>
    {
    }
}
