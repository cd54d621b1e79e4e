using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Markup;

namespace ZALDETIA.CommonLibrary.WPF
{
    /// <summary>
    /// Loads loose XAML resource dictionaries (styles a site can replace) from a folder.
    /// </summary>
    public static class ResourceDictionaryManager
    {
        /// <summary>
        /// The dictionaries of the files found in SearchPath, in the order of FileNames (so a later one wins
        /// for the same key); null when none of the files is there.
        /// </summary>
        public static List<ResourceDictionary> GetMergedResourceDictionaries(string SearchPath, List<string> FileNames)
        {
            List<ResourceDictionary> oDictionaries = new List<ResourceDictionary>();
            foreach (string sFileName in FileNames)
            {
                string sFile = Path.Combine(SearchPath, sFileName);
                if (File.Exists(sFile))
                {
                    using (FileStream oStream = File.OpenRead(sFile))
                    {
                        oDictionaries.Add((ResourceDictionary)XamlReader.Load(oStream));
                    }
                }
            }
            return oDictionaries.Count > 0 ? oDictionaries : null;
        }
    }
}
