/*
 * Serves the stock unit screens' images from the embedded resource table, through a resource
 * manager built on first use and kept for later reads.
 */
namespace ZALDETIA.StockUnitManagement.Properties
{
    /// <summary>
    /// The stock unit screens' images (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Built once, on the first read; the base name must match the embedded table's
                // full name, or lookups through it throw.
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("ZALDETIA.StockUnitManagement.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap asisearch12
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("asisearch12"); }
        }
    }
}
