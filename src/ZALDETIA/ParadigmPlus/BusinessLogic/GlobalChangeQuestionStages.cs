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
    /// <summary>The stage of a window a global change question belongs to.</summary>
    public enum GlobalChangeQuestionStages
    {
        GrilleApp,
        GrilleAppQuestion,
        GrillePattern,
        GrillePatternQuestion,
        WindowAfterGrilles,
        WindowBeforeGrilles,
        Wrapping
    }
}
