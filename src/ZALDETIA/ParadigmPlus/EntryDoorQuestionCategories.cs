// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Groups of entry-door questions.</summary>
    public enum EntryDoorQuestionCategories
    {
        Dimensions,
        MainGlass,
        SecondaryOptions,
        Attribute
    }
}
