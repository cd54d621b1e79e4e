using System.Windows.Forms;
using ZALDETIA.CustomUIFramework.Regions;

namespace ZALDETIA.CustomUIFramework
{
    /// <summary>
    /// A customer's UI framework: fills named regions of the program's forms with its own controls.
    /// </summary>
    public abstract class ABootstrapper
    {
        /// <summary>
        /// Fills the panel with the customer's region of that name; null when it has none (a
        /// framework without mapped modules has none).
        /// </summary>
        public virtual IRegionWrapper LoadCustomRegion(Panel Host, string RegionName, object Context)
        {
            return null;
        }
    }
}
