// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Outcome (and requested kind) of a pricing / dimension-attribute lookup.</summary>
    public enum PricingReturnCodes
    {
        NotFound,
        NoMatch,
        Found,
        Success,
        ExactMatch,
        BestFit,
        BestFitMatchFound,
        FoundBestFitMatch,
        ExactDimNotFound,
        NoPricingFound,
        NotFoundWithAnyRounding,
        GreaterThan,
        GreaterThanEq,
        RoundedExact,
        RoundedUp,
        RoundedDown,
        RoundedUpBySizeRange,
        RoundNone,
        RoundHeight,
        RoundWidth,
        RoundBothHeightAndWidth
    }
}
