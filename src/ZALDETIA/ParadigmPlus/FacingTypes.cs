// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Facing of a product.</summary>
    public enum FacingTypes
    {
        Automatic,
        Either,
        Left,
        Right
    }
}
