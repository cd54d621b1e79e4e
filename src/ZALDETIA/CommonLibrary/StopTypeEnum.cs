// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Stop types.</summary>
    public enum StopTypeEnum
    {
        MANDATORY,
        NONE,
        NoStop,
        None,
        StopAlways,
        /// <summary>A line stopped because a product of it was substituted (service orders).</summary>
        stSubstitution,
        /// <summary>The line's configuration has errors (line-item list, part 026).</summary>
        Errors,
        /// <summary>The line's configuration has warnings.</summary>
        Warning,
        /// <summary>Warnings that prevent certification.</summary>
        CertificationWarning,
        /// <summary>Warnings that prevent ordering.</summary>
        OrderingWarning,
        // named by the WPF configurator controls (016)
        HardStop,
        MandatoryWithNoOpposingWarning
    }
}
