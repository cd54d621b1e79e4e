// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Web configurator context.</summary>
    public enum WebConfiguratorContext
    {
        NotSpecified,
        WinForm,
        WebAPI,
        WebBrabeRen,
        TabletBrabeRen,
        BrabeRenHybrid,
        DesignPoint,
        ExtJsHybridElement,
        ImportUnit,
        Inspire,
        ReactHybridAddProduct,
        ReactHybridChangeProduct,
        ReactHybridElement,
        SecondMeasure,
        TouchQuoteForWindows,
        View
    }
}
