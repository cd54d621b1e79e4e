// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
// Parameters of a hook of the PK library (AVSALibrary); the library reads and sets them.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Take-off data the library applies to a window set before its layout questions.</summary>
    public class FromTakeoffBeforeLayoutQuestionsParameters
    {
        public AWindowset WindowSet { get; set; }
        public List<UnitTakeoffData> TakeoffData { get; set; }
        public bool AppliedNumberWide { get; set; }
    }
}
