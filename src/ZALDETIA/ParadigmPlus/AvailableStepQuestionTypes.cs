// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Kind of question a configurator step shows.</summary>
    public enum AvailableStepQuestionTypes
    {
        Question,
        WindowDimension,
        WindowGroupDimension,
        WindowSetDimension,
        Wrapping,
        Grille,
        GrilleApp,
        GrillePat,
        ExtensibleMull,
        SpecialSashLift,
        SpecialSashSize,
        SpecialWindowSize
    }
}
