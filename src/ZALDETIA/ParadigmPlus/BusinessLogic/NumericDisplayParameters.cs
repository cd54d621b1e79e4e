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
    /// <summary>How numeric answers are shown.</summary>
    public class NumericDisplayParameters
    {
        public NumericDisplayParameters()
        {
        }

        /// <summary>Values shown in the display measurement type; converted when it differs from the back end's.</summary>
        public NumericDisplayParameters(ManufacturerMeasurementTypes DisplayMeasurementType, ManufacturerMeasurementTypes BackendMeasurementType, float FractionTolerance)
        {
            this.DisplayMeasurementType = DisplayMeasurementType;
            this.BackendMeasurementType = BackendMeasurementType;
            this.FractionTolerance = FractionTolerance;
            this.ConvertMeasurementValues = DisplayMeasurementType != BackendMeasurementType;
        }

        public bool ConvertMeasurementValues { get; set; }
        public ManufacturerMeasurementTypes BackendMeasurementType { get; set; }
        public ManufacturerMeasurementTypes DisplayMeasurementType { get; set; }
        public float FractionTolerance { get; set; }
    }
}
