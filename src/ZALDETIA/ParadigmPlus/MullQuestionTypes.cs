// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>How a mull question is asked.</summary>
    public enum MullQuestionTypes
    {
        SELECT,
        INCREMENT,
        Combobox,
        Slider
    }
}
