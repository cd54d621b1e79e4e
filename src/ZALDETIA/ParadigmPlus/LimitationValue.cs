// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A limitation value.</summary>
    [Serializable]
    public class LimitationValue
    {
        /// <summary>
        /// Leaves every member at its default: IDs 0, strings null and each enum at its zero value,
        /// which for LimitationType is LayoutCorner.
        /// </summary>
        public LimitationValue()
        {
        }

        /// <summary>
        /// Sets only the identity fields; series, shape, product types, configuration, Value and
        /// LimitationType stay at their defaults until set.
        /// </summary>
        public LimitationValue(int ID, int LimitationID, string BackendName)
        {
            this.ID = ID;
            this.LimitationID = LimitationID;
            this.BackendName = BackendName;
        }

        public int SeriesID { get; set; }
        public WindowTypes Shape { get; set; }
        public ProductTypes ProductType { get; set; }
        public ProductTypes BaseProductType { get; set; }
        public ProductConfigurations ProductConfiguration { get; set; }
        public string Value { get; set; }
        public LimitationTypes LimitationType { get; set; }
        public int ID { get; set; }
        public int LimitationID { get; set; }
        public string BackendName { get; set; }
    }
}
