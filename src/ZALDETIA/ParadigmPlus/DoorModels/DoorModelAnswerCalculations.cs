// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.DoorModels
{
    /// <summary>Door model answer calculations.</summary>
    public enum DoorModelAnswerCalculations
    {
    }
}
