// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Asks the A/B testing framework whether an action code is active.</summary>
    public delegate bool IsActionCodeActiveHandler(object EvaluatorState, object Windowset, object Window, string ActionCode);
}
