// Missing resource class of the catalogue data layer (part 014): the texts its lines read, from
// Strings.resx beside it.
using System.Globalization;
using System.Resources;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal static class Strings
    {
        private static readonly ResourceManager s_oResourceManager = new ResourceManager("ZALDETIA.ParadigmPlus.Data.Strings", typeof(Strings).Assembly);

        /// <summary>Culture of the texts (null = current UI culture).</summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>The window set {0} (ID {1}) is hidden by the product filters.</summary>
        internal static string WindowSetHidden
        {
            get { return s_oResourceManager.GetString("WindowSetHidden", Culture); }
        }
    }
}
