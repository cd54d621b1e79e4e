/*
 * Gives typed access to the RenderControl's resource strings. A ResourceManager over the
 * assembly's embedded Strings resources is created lazily, and each property looks up its key in
 * Culture every time it is read.
 */
using System.Globalization;
using System.Resources;

namespace ZALDETIA.Controls.RenderControl.RenderControlResources
{
    /// <summary>
    /// The RenderControl's messages (Strings.resx).
    /// </summary>
    internal class Strings
    {
        private static ResourceManager s_oResourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on the first access only and kept for every later lookup.
                if (s_oResourceManager == null)
                    s_oResourceManager = new ResourceManager("ZALDETIA.Controls.RenderControl.RenderControlResources.Strings", typeof(Strings).Assembly);
                return s_oResourceManager;
            }
        }

        /// <summary>
        /// When left null, GetString uses the calling thread's current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ErrorSavingDXFFileCheckIfTheFileIsCurrentlyOpened
        {
            get { return ResourceManager.GetString("ErrorSavingDXFFileCheckIfTheFileIsCurrentlyOpened", Culture); }
        }

        internal static string PleaseCloseTheExportedDrawingOrSaveItToANewLocation
        {
            get { return ResourceManager.GetString("PleaseCloseTheExportedDrawingOrSaveItToANewLocation", Culture); }
        }
    }
}
