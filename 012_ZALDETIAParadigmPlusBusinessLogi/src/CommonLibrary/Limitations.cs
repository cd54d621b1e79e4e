// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A limitation of a window (size or answer rule).</summary>
    public class Limitations
    {

        public LimitationLevels LimitationLevel { get; set; }
        public string Message { get; set; }
        public bool IsHardStop { get; set; }
        public LimitationTypes LimitationType { get; set; }
        public AWindowset ReferenceToSource { get; set; }
        public List<Question> SourceWindowQuestions { get; set; }
    }
}
