// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>What the stacking rules dialog is shown for.</summary>
    public class BeforeStackingRulesDisplayedParameters
    {
        public enum StackingRulesMode
        {
            Normal,
            MullingUnit,
            Copying
        }
        public StackingRulesMode Mode { get; set; }
    }
}
