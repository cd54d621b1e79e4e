using System;
using System.IO;

namespace ZALDETIA.ParadigmPlus.VersionInfo
{
    public static class VersionInfoLogic
    {
        /// <summary>
        /// Given the name of a version related file, attempt to load the version information in it.
        /// </summary>
        public static string GetVersionInfoFromFile(String fileToRead, bool useFriendlyName)
        {
            string result = "Info is Missing";

            if (File.Exists(fileToRead))
            {
                using (StreamReader sr = new StreamReader(fileToRead))
                {
                    result = sr.ReadLine(); //short version.
                    if (sr.Peek() >= 0)
                    {
                        sr.ReadLine(); //skip the long version
                        if (useFriendlyName && sr.Peek() >= 0)
                        {
                            result = sr.ReadLine(); //read the friendly version
                        }
                    }
                }
            }
            return result;
        }
    }
}
