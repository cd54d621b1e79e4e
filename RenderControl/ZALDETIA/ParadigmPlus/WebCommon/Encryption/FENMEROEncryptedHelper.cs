// Stand-in for the loader of the program's encrypted images (FENMEROEncryptedHelper of the WebCommon part). It is
// built into RenderControl, which reads the custom background through it; CommonLibrary (SplashScreen) uses it from here.
using System.Drawing;

namespace ZALDETIA.ParadigmPlus.WebCommon.Encryption
{
    /// <summary>
    /// The decoder of the encrypted images is not part of this code and none is written here, so no such
    /// image can be read: LoadImage returns null, as for a missing image, and callers fall back to their
    /// plain look.
    /// </summary>
    public static class FENMEROEncryptedHelper
    {
        public static Image LoadImage(string FileName)
        {
            return null;
        }
    }
}
