// Missing type of the configurator engine (PK library hook parameters), written from its callers in the WPF configurator controls (016).
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Which windowset a single copied window is mulled as (the library may choose another than the window's own).</summary>
    public class GetWindowsetIDForCopyAndMullSingleUnitParams
    {
        public AWindow SelectedWindow { get; set; }
        public int WindowsetIDToUse { get; set; }
    }
}
