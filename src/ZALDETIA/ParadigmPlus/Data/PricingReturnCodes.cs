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
        BestFit,
        BestFitMatchFound,
        FoundBestFitMatch,
        NoPricingFound,
        NotFoundWithAnyRounding,
        RoundedUp,
        RoundedDown,
        // The rounding kinds (DataAccessStatic.GetRoundTypeOperators): both sizes pinned, one
        // pinned and the other rounded up, or both rounded up.
        RoundBothHeightAndWidth,
        RoundHeight,
        RoundWidth,
        RoundNone,
        // The outcomes that name a rounding kind: an exact size (both pinned; the look-ups try it
        // first as Success / Found), and a size range (both rounded up to the next table size).
        RoundedExact = RoundBothHeightAndWidth,
        Success = RoundBothHeightAndWidth,
        Found = RoundBothHeightAndWidth,
        RoundedUpBySizeRange = RoundNone,
        // The server look-ups' names for the same kinds: an exact size, then the next larger one
        // (SQL Server's look-up tries ExactMatch before GreaterThanEq).
        ExactMatch = RoundBothHeightAndWidth,
        ExactDimNotFound = RoundBothHeightAndWidth,
        GreaterThan = RoundNone,
        GreaterThanEq = RoundNone
    }
}
