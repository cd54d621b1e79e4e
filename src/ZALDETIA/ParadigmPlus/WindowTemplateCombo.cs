// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A window with its template.</summary>
    [Serializable]
    public class WindowTemplateCombo
    {
        /// <summary>
        /// With this constructor every list property starts null. Callers that read SplitList,
        /// WindowIDs, RemoveWindowIDs or WindowSetIDs must create the lists first.
        /// </summary>
        public WindowTemplateCombo()
        {
        }

        /// <summary>
        /// The parameter order puts BaseProductType before ProductConfiguration, unlike the
        /// property order. Positional callers must keep that order. All other properties keep their
        /// defaults: the lists and strings stay null, and SubUnitType takes its enum default.
        /// </summary>
        public WindowTemplateCombo(int SeriesID, ProductTypes ProductType, WindowTypes Shape, ProductTypes BaseProductType, ProductConfigurations ProductConfiguration)
        {
            this.SeriesID = SeriesID;
            this.ProductType = ProductType;
            this.Shape = Shape;
            this.BaseProductType = BaseProductType;
            this.ProductConfiguration = ProductConfiguration;
        }

        public int SeriesID { get; set; }
        public ProductTypes ProductType { get; set; }
        public WindowTypes Shape { get; set; }
        public ProductConfigurations ProductConfiguration { get; set; }
        public ProductTypes BaseProductType { get; set; }
        public SubUnitTypes SubUnitType { get; set; }
        public List<SubUnitTypes> SplitList { get; set; }
        /// <summary>
        /// Loaded is false after either constructor, and nothing in this class sets it.
        /// </summary>
        public bool Loaded { get; set; }
        public string SeriesBackendName { get; set; }
        public string ProfileSeriesBackendName { get; set; }
        public string SeriesImagePath { get; set; }
        public List<int> WindowIDs { get; set; }
        public int SubUnitTypeWindowID { get; set; }
        public List<int> RemoveWindowIDs { get; set; }
        public List<int> WindowSetIDs { get; set; }
    }
}
