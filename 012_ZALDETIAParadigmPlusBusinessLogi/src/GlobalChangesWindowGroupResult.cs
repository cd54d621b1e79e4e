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
        public GlobalChangesWindowGroupResult(bool NoUnanswered, bool AppliedChanges)
        {
            this.NoUnanswered = NoUnanswered;
            this.AppliedChanges = AppliedChanges;
        }
        public bool NoUnanswered { get; set; }
        public bool AppliedChanges { get; set; }
    }
}
