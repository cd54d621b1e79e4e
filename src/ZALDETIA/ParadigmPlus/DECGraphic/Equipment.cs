// Missing type, written from its callers in the WPF configurator controls (part 016).
using ZALDETIA.CommonLibrary.PerformanceData;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>The configurator's operations that performance records count (their numbers are the operation types').</summary>
    public enum Equipment
    {
        OpenInfoLinkDlg = OperationType.OpenInfoLinkDlg
    }
}
