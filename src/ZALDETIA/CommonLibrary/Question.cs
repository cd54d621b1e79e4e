// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A configurator question.</summary>
    [Serializable]
    public class Question : IInfoLinkEntity
    {
        public Guid QuestionID { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }
        public AnswerList Answers { get; set; }
        public bool HasHelp { get; set; }
        public bool? ActiveProductGroup { get; set; }
        public string DisplayName { get; set; }
        public string PreferredAnswerValue { get; set; }
        public ZALDETIA.ParadigmPlus.QuestionTypes QuestionType { get; set; }
        public AnsweredBy AnsweredBy { get; set; }
        public bool UOMConversion { get; set; }
        public bool Visible { get; set; }
        public bool DefaultVisible { get; set; }
        public string BackendName { get; set; }
        public bool IncludeInAttributeDisplay { get; set; }
        public bool CheckConsistency { get; set; }
        public bool InconsistencyCheckLocked { get; set; }
        public int QuestionOrder { get; set; }
        public bool ExcludeFromHash { get; set; }
        public StopTypeEnum UnansweredStopType { get; set; }
        public string InfoLinkIconURL { get; set; }
        public string InfoLinkURL { get; set; }
        public string MarketingText { get; set; }
        public int BoneyardMatchingLevelID { get; set; }
        public int BoneyardMatchingLevel { get; set; }
        public bool DefinesStandard { get; set; }
        public bool AllowDrawingPreview { get; set; }
        public bool CausesRedraw { get; set; }
        public CommonLogicValues CommonLogicValue { get; set; }
        public bool DeletesGlass { get; set; }
        public string DefaultAnswer { get; set; }
        public bool PreserveOnTransform { get; set; }
        public bool RequireAllUnitsInWindowSetSelected { get; set; }
        public LayoutQuestionTypes LayoutQuestionType { get; set; }
        public float CurrentFloatValue { get; set; }
        public string CurrentStringValue { get; set; }
        public Answer CurrentAnswer { get; set; }
        public QuestionList Questions { get; set; }

        /// <summary>The preferred answer (or value) of the question; false when it has none.</summary>
        public bool GetPreferredAnswer(out Answer PreferredAnswer, out string PreferredAnswerValue, out float PreferredFloatValue)
        {
            PreferredAnswer = Answers == null || string.IsNullOrEmpty(this.PreferredAnswer) ? null : Answers.Find(a => string.Equals(a.DisplayName, this.PreferredAnswer, StringComparison.OrdinalIgnoreCase)
                || string.Equals(a.BackendName, this.PreferredAnswer, StringComparison.OrdinalIgnoreCase));
            PreferredAnswerValue = this.PreferredAnswerValue;
            PreferredFloatValue = 0;
            float.TryParse(this.PreferredAnswerValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out PreferredFloatValue);
            return PreferredAnswer != null || !string.IsNullOrEmpty(this.PreferredAnswerValue);
        }

        /// <summary>
        /// Answers the question with its default answer (DefaultAnswer names it by backend name or
        /// display name); with ApplyUnanswered set a question without a default stays unanswered.
        /// </summary>
        public void SetDefaultAnswer(bool ApplyUnanswered)
        {
            Answer oDefault = null;
            if (Answers != null && !string.IsNullOrEmpty(DefaultAnswer))
            {
                oDefault = Answers.Find(a => string.Equals(a.BackendName, DefaultAnswer, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(a.DisplayName, DefaultAnswer, StringComparison.OrdinalIgnoreCase));
            }
            if (oDefault == null && !ApplyUnanswered && Answers != null && Answers.Count > 0)
            {
                oDefault = Answers[0];
            }
            CurrentAnswer = oDefault;
            AnsweredBy = AnsweredBy.Default;
        }

        public string PreferredAnswer { get; set; }
        public string InfoLinkToolTipMessage { get; set; }
        public float CompareValueTolerance { get; set; }
        public bool Locked { get; set; }
        public object StopType { get; set; }
        public CommonLock CommonLocked { get; set; }
        /// <summary>The backend name of the current answer (null when there is none).</summary>
        public string CurrentAnswerBackendName { get { return CurrentAnswer == null ? null : CurrentAnswer.BackendName; } }

        /// <summary>True when the question has no answer (a free value counts as an answer; with IgnoreHidden a hidden question counts as answered).</summary>
        public bool IsNotAnswered(bool IgnoreHidden)
        {
            if (IgnoreHidden && !Visible)
            {
                return false;
            }
            return IsNotAnswered();
        }

        public bool IsNotAnswered()
        {
            return IsMultiChoice() ? CurrentAnswer == null : string.IsNullOrEmpty(CurrentStringValue) && CurrentFloatValue == 0;
        }

        /// <summary>True when the question is answered from its answer list.</summary>
        public bool IsMultiChoice()
        {
            return Answers != null && Answers.Count > 0;
        }

        public void SetCurrentAnswerAndAnsweredBy(Answer Answer, AnsweredBy AnsweredBy)
        {
            CurrentAnswer = Answer;
            this.AnsweredBy = AnsweredBy;
        }

        public Question()
        {
        }

        /// <summary>A question known by its display name (used to look questions up by name).</summary>
        public Question(string DisplayName)
        {
            this.DisplayName = DisplayName;
            Answers = new AnswerList();
        }

        /// <summary>A question of the type with an empty answer list.</summary>
        public Question(string DisplayName, ZALDETIA.ParadigmPlus.QuestionTypes QuestionType, bool Visible, bool DefaultVisible, bool IncludeInAttributeDisplay)
            : this(DisplayName)
        {
            this.QuestionType = QuestionType;
            this.Visible = Visible;
            this.DefaultVisible = DefaultVisible;
            this.IncludeInAttributeDisplay = IncludeInAttributeDisplay;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
