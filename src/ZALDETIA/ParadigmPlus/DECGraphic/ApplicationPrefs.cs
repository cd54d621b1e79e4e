// Missing type of part 016 (the WPF configurator controls), written from its callers: the configurator window's
// layout preferences.
namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    public class ApplicationPrefs
    {
        public enum DECFormLayouts
        {
            Classic,
            Steps
        }

        public DECFormLayouts DECLayout { get; set; }
        public double CombinedLeftSideWidth { get; set; }
        public double CombinedRightSideWidth { get; set; }
        public bool ShowSimpleUnitDimensions { get; set; }
    }
}
