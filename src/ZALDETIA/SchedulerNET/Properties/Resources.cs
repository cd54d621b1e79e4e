/*
 * Loads the scheduler's embedded images by name through a single ResourceManager, created on first
 * use, that reads the Properties.Resources resource set from this class's assembly.
 */
namespace ZALDETIA.SchedulerNET.Properties
{
    /// <summary>
    /// The scheduler's images (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("ZALDETIA.SchedulerNET.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap XPNew
        {
            // GetObject returns null when no resource of that name exists, so this property then
            // yields null.
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("XPNew"); }
        }
    }
}
