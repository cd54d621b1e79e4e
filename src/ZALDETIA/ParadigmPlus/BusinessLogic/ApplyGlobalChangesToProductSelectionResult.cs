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
    /// <summary>Result of applying global changes to the product selection.</summary>
    public class ApplyGlobalChangesToProductSelectionResult
    {
        public ApplyGlobalChangesToProductSelectionResult(bool Success, bool AppliedChanges)
        {
            this.Success = Success;
            this.AppliedChanges = AppliedChanges;
        }
        public bool Success { get; set; }
        public bool AppliedChanges { get; set; }
        public bool ShouldApplyChanges { get; set; }
    }
}
