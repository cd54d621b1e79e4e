// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
// Parameters of a hook of the PK library (AVSALibrary); the library reads and sets them.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Dimensions the nomenclature could not apply, for the library to update.</summary>
    public class UpdateNomenclatureDimensionsParameters
    {
        public UpdateNomenclatureDimensionsParameters(DimensionList FailedDimensions, AWindowGroup WindowGroup, ManufacturerMeasurementTypes MeasurementType, NomenclatureRoles Role)
        {
            this.FailedDimensions = FailedDimensions;
            this.WindowGroup = WindowGroup;
            this.MeasurementType = MeasurementType;
            this.Role = Role;
        }

        public DimensionList FailedDimensions { get; set; }
        public AWindowGroup WindowGroup { get; set; }
        public ManufacturerMeasurementTypes MeasurementType { get; set; }
        public NomenclatureRoles Role { get; set; }
    }
}
