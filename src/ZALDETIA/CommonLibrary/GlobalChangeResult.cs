/*
 * Result codes carried by GlobalChangesResultInfo; AddGlobalChangeResult drops only Success when
 * SkipWriteSuccess is set, so ChangeSuccessful is still recorded.
 */
namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The outcome of one global change on a line.
    /// </summary>
    public enum GlobalChangeResult
    {
        /// <summary>
        /// Values follow declaration order from zero, so inserting a member renumbers every later
        /// one.
        /// </summary>
        Success,
        ChangeSuccessful,
        Error,
        CouldNotChangeError,
        CouldNotChangeProductSelection,
        CanceledFromConfigurator,
        CancellationOfGlobalChanges,
        CausedLimitation,
        FailedMatchingProductSelectionNotFound,
        FailedNoGrilleApp,
        FailedNoGrilleAppForPattern,
        FailedNoGrillePattern,
        FailedQuestionBadAnswer,
        FailedQuestionInvalidAnswer,
        FailedQuestionLocked,
        FailedUnanswered,
        NoCorrespondingWindowSet,
        QuestionNotFound,
        UnableToFindPostAnsweredGlobalChange
    }
}
