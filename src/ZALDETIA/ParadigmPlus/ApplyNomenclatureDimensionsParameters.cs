// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
// Parameters of a hook of the PK library (AVSALibrary); the library reads and sets them.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Dimensions of the nomenclature for the library to apply to a window group; it returns those it could not apply.</summary>
    public class ApplyNomenclatureDimensionsParameters
    {
        public ApplyNomenclatureDimensionsParameters(DimensionList Dimensions, bool ApplyDefaults, AWindowGroup WindowGroup, ManufacturerMeasurementTypes MeasurementType, NomenclatureRoles Role)
        {
            this.Dimensions = Dimensions;
            this.ApplyDefaults = ApplyDefaults;
            this.WindowGroup = WindowGroup;
            this.MeasurementType = MeasurementType;
            this.Role = Role;
            FailedDimensions = new DimensionList();
        }

        public DimensionList Dimensions { get; set; }
        public bool ApplyDefaults { get; set; }
        public AWindowGroup WindowGroup { get; set; }
        public ManufacturerMeasurementTypes MeasurementType { get; set; }
        public NomenclatureRoles Role { get; set; }
        public DimensionList FailedDimensions { get; set; }
    }
}
