using System.Collections.Generic;
using System.Windows;
using ZALDETIA.CommonLibrary.Brands;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// What all rows of one line-item list share: the settings, the styles, the brand logos and
    /// the PK-availability answers already looked up.
    /// </summary>
    public class LineItemControlSharedResources
    {
        public LineItemControlSharedResources(LineItemControlSettings settings, ResourceDictionary styles)
        {
            Settings = settings;
            Styles = styles;
            PKAvailableCache = new Dictionary<string, PKAvailable>();
        }

        public LineItemControlSettings Settings { get; set; }
        public ResourceDictionary Styles { get; set; }
        public List<CPBrand> BrandImages { get; set; }
        public Dictionary<string, PKAvailable> PKAvailableCache { get; private set; }
    }
}
