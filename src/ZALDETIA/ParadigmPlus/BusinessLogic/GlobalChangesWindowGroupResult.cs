// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Result of applying global changes to a window group.</summary>
    public class GlobalChangesWindowGroupResult
    {
        public GlobalChangesWindowGroupResult(bool Success, bool ProductChanged)
        {
            this.Success = Success;
            this.ProductChanged = ProductChanged;
        }
        /// <summary>No question was left unanswered and no limitation stopped the changes.</summary>
        public bool Success { get; set; }
        /// <summary>The product of the line was changed (a new window group replaces it).</summary>
        public bool ProductChanged { get; set; }
    }
}
