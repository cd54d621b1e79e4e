// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A dimension question.</summary>
    [Serializable]
    public class Dimension : IInfoLinkEntity
    {
        public Guid DimensionID { get; set; }
        public AnswerList Answers { get; set; }
        public float Value { get; set; }
        public bool Visible { get; set; }
        public string DisplayName { get; set; }
        public string PreferredAnswerValue { get; set; }
        public QuestionTypes QuestionType { get; set; }
        public bool? ActiveProductGroup { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }
        public MeasurementTypes MeasurementKind { get; set; }
        public string CurrentAnswerBackendName { get; set; }
        public bool DefinesStandard { get; set; }
        public bool ConvertUOM { get; set; }
        public bool Locked { get; set; }
        public CommonLogicValues CommonLogicValue { get; set; }
        public bool IncludeInAttributeDisplay { get; set; }
        public bool CheckConsistency { get; set; }
        public bool InconsistencyCheckLocked { get; set; }
        public bool RequireAllUnitsInWindowSetSelected { get; set; }
        public string BackendName { get; set; }
        public StopTypeEnum UnansweredStopType { get; set; }
        public bool ShowAlternateUOM { get; set; }
        public int Order { get; set; }
        public int BoneyardMatchingLevelID { get; set; }
        public int BoneyardMatchingLevel { get; set; }

        /// <summary>
        /// Sets the answer and its source together, so they stay in step; CurrentFloatValue is left
        /// as it was.
        /// </summary>
        public void SetCurrentAnswerAndAnsweredBy(Answer Answer, AnsweredBy AnsweredBy)
        {
            this.CurrentAnswer = Answer;
            this.AnsweredBy = AnsweredBy;
        }

        /// <summary>
        /// The numeric counterpart of SetCurrentAnswerAndAnsweredBy: CurrentAnswer is left
        /// untouched, so a previous choice stays set.
        /// </summary>
        public void SetValueAndAnsweredBy(float Value, AnsweredBy AnsweredBy)
        {
            this.CurrentFloatValue = Value;
            this.AnsweredBy = AnsweredBy;
        }

        /// <summary>The preferred answer (or value) of the dimension; false when it has none.</summary>
        public bool GetPreferredAnswer(ref Answer PreferredAnswer, ref string PreferredAnswerValue, ref float PreferredFloatValue)
        {
            // Returns false only when both PreferredAnswer and PreferredAnswerValue are null or
            // empty; the ref arguments then keep the caller's values.
            if (string.IsNullOrEmpty(this.PreferredAnswer) && string.IsNullOrEmpty(this.PreferredAnswerValue))
            {
                return false;
            }
            // PreferredAnswer is matched, ignoring case, against each answer's DisplayName or
            // BackendName. With no Answers list or no match, PreferredAnswer becomes null, yet the
            // method still returns true.
            PreferredAnswer = Answers == null ? null : Answers.Find(a => string.Equals(a.DisplayName, this.PreferredAnswer, StringComparison.OrdinalIgnoreCase)
                || string.Equals(a.BackendName, this.PreferredAnswer, StringComparison.OrdinalIgnoreCase));
            PreferredAnswerValue = this.PreferredAnswerValue;
            float f;
            // PreferredFloatValue changes only when the text parses as an invariant-culture float.
            // For example, "36.5" gives 36.5, but "36,5" fails and leaves the caller's value
            // unchanged.
            if (float.TryParse(this.PreferredAnswerValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
            {
                PreferredFloatValue = f;
            }
            return true;
        }

        public Answer CurrentAnswer { get; set; }
        public string PreferredAnswer { get; set; }
        public AnsweredBy AnsweredBy { get; set; }
        public float CurrentFloatValue { get; set; }
        public string InfoLinkURL { get; set; }
        public string InfoLinkToolTipMessage { get; set; }
        public string InfoLinkIconURL { get; set; }
        public float CompareValueTolerance { get; set; }

        /// <summary>True when the dimension is answered from its answer list.</summary>
        public bool IsMultiChoice()
        {
            // A dimension counts as multi-choice only when it has a non-null, non-empty answer
            // list; an empty list makes it a free-value dimension.
            return Answers != null && Answers.Count > 0;
        }

        public bool IsNotAnswered(bool IgnoreHidden)
        {
            // When IgnoreHidden is set, a hidden dimension never counts as unanswered.
            if (IgnoreHidden && !Visible)
            {
                return false;
            }
            // A free-value dimension counts as unanswered while CurrentFloatValue is exactly 0, so
            // a value of 0 is treated the same as no value.
            return IsMultiChoice() ? CurrentAnswer == null : CurrentFloatValue == 0;
        }

        public Dimension Clone()
        {
            // MemberwiseClone makes a shallow copy: the copy shares the Answers list and the
            // CurrentAnswer object with the original. DimensionList.Clone copies its items this
            // way.
            return (Dimension)MemberwiseClone();
        }
    }
}
