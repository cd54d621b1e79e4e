using System.IO;
using ZALDETIA.ApplicationObject;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The licence agreement text, read from the file that ships beside the program (EULA.txt).
    /// </summary>
    public static class EULA
    {
        public const string EULA_FILE_NAME = "EULA.txt";

        public static string GetCurrentEULAText(clsApplicationObject appObj)
        {
            string sFolder = appObj != null ? appObj.AppPath : Path.GetDirectoryName(typeof(EULA).Assembly.Location);
            string sFile = Path.Combine(sFolder, EULA_FILE_NAME);
            return File.Exists(sFile) ? File.ReadAllText(sFile) : "The license agreement (" + EULA_FILE_NAME + ") was not found in " + sFolder + ".";
        }
    }
}
