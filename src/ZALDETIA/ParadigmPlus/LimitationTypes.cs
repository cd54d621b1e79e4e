// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Limitation types.</summary>
    public enum LimitationTypes
    {
        LayoutCorner,
        // named by the WPF configurator controls (016)
        Invalid
    }
}
