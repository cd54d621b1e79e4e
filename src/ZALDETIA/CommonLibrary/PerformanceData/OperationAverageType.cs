namespace ZALDETIA.CommonLibrary.PerformanceData
{
    /// <summary>
    /// Kinds of averaged measurement passed to InsertPerformanceOperationAverage. Values start at
    /// 10000 so they stay apart from any low-numbered operation codes; None (0) marks an unset
    /// operation. The numbers are stored with the records, so an existing member must keep its
    /// value once data has been written, and a new kind should take the next free number after
    /// 10009 rather than reuse a gap.
    /// </summary>
    public enum OperationAverageType
    {
        /// <summary>
        /// The default value when no operation is specified
        /// </summary>
        None = 0,
        /// <summary>
        /// QuestionsMatchPref indicates the that number of questions that have immediate and active preference options AND the answer the user
        /// gave matches the same number preference value.
        /// </summary>
        QuestionsMatchPref = 10000,
        /// <summary>
        /// QuestionDefaultedByPK indicates the that number of questions that were defaulted by product knowledge for an operation
        /// </summary>
        QuestionDefaultedByPK = 10001,
        /// <summary>
        /// QuestionsUnanswered this it the number of questions available but not answered for an operation
        /// </summary>
        QuestionsUnanswered = 10002,
        /// <summary>
        /// ProductSelectionQuestionCount the number of shopping questions included when user activates non-configured or configured product selection
        /// </summary>
        ProductSelectionQuestionCount = 10003,
        /// <summary>
        /// VisibleUnlockedQuestionCount the number of questions that are visible and remain in a non-locked state at the time of product selection
        /// </summary>
        VisibleUnlockedQuestionCount = 10004,
        /// <summary>
        /// NumberOfClicksToAnswerQuestion the number of mouse moves and click at the time of product selection
        /// </summary>
        ClicksToAnswerQuestion = 10005,
        /// <summary>
        /// NumberOfClicksToNavigateConfigurator the number of mouse moves and click at the time of product selection
        /// </summary>
        ClicksToNavigateConfigurator = 10006,
        /// <summary>
        /// NumberOfKeyStrokesToAnswerQuestion the number of key strokes at the time of product selection
        /// </summary>
        KeyStrokesToAnswerQuestion = 10007,
        /// <summary>
        /// NumberOfKeystrokesToNavigateConfigurator the number of key strokes at the time of product selection
        /// </summary>
        KeyStrokesToNavigateConfigurator = 10008,
        /// <summary>
        /// VisibleQuestionCount number of visible questions at moment of product selection
        /// </summary>
        VisibleQuestionCount = 10009
    }
}
