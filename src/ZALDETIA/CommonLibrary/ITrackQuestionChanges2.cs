// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>An object (a window or a wrapping) that holds question groups and records changes of their questions.</summary>
    public interface ITrackQuestionChanges2
    {
        QuestionGroupList QuestionGroups { get; }

        void TrackQuestionChange(Question Question, float Value, AnsweredBy AnsweredBy);

        void TrackQuestionChange(Question Question, string Value, AnsweredBy AnsweredBy);

        void TrackQuestionChange(Question Question, Answer Answer, AnsweredBy AnsweredBy);
    }
}
