// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Asks the A/B testing framework whether a test code is active.</summary>
    public delegate bool IsTestCodeActiveHandler(object EvaluatorState, object Windowset, object Window, string TestCode);
}
