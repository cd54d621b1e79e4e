// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Settings of a nomenclature search.</summary>
    public class GetNomenclatureSearchSettingsParams
    {

        public bool ValidateAgainstDefaultLayoutOnly { get; set; }
        /// <summary>The search needs the unit's dimensions (results are then validated against a sized window group).</summary>
        public bool DimensionsRequiredForSearch { get; set; }
    }
}
