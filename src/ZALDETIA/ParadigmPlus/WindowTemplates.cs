// Missing type of the configurator engine, written from its callers in the WPF configurator controls (016): the
// templates (series) a window is currently built from, set by the PK library.
namespace ZALDETIA.ParadigmPlus
{
    public class WindowTemplates
    {
        public int SeriesID { get; set; }
        /// <summary>The series' picture, relative to the configurator images folder.</summary>
        public string SeriesImagePath { get; set; }
    }
}
