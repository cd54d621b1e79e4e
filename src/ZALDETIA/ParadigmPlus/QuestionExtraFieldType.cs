// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>How a question's extra field is shown.</summary>
    public enum QuestionExtraFieldType
    {
        COMBOBOX,
        RADIOBUTTON,
        CHECKBOX,
        CHECKBOXLIST,
        TOOLTIP,
        VARIABLE,
        WIDTHBUCKET
    }
}
