// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
// Parameters of a hook of the PK library (AVSALibrary); the library reads and sets them.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>The window set whose product list selections the library applies.</summary>
    public class FromProductListSelectionsParameters
    {
        public FromProductListSelectionsParameters(AWindowset WindowSet, bool Flag)
        {
            this.WindowSet = WindowSet;
            this.Flag = Flag;
        }

        public AWindowset WindowSet { get; set; }

        /// <summary>Before layout questions: leave empty nomenclature properties alone; after product selection: the unit is changed.</summary>
        public bool Flag { get; set; }
    }
}
