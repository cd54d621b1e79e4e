// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>An extensible mull question.</summary>
    [Serializable]
    public class ExtensibleMullQuestion
    {
        public int? IntQuestionID { get; set; }
        public bool Visible { get; set; }
        public string DisplayName { get; set; }
        public string BackendName { get; set; }
        public bool UOMConversion { get; set; }
        public bool CausesRedraw { get; set; }
        public bool CallQuestionChangeLogic { get; set; }
        public int QuestionOrder { get; set; }
        public bool IncludeInAttributeDisplay { get; set; }
        public bool CheckConsistency { get; set; }
        public bool InconsistencyCheckLocked { get; set; }
        public QuestionTypes QuestionType { get; set; }
        public bool AllowDrawingPreview { get; set; }
        public bool? ActiveProductGroup { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }
        public int MullOptionID { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new question has no answers rather than a null list.
        /// </summary>
        public AnswerList Answers { get; set; } = new AnswerList();

        /// <summary>A copy with its own answer list.</summary>
        public ExtensibleMullQuestion Clone()
        {
            // A shallow copy: CurrentAnswer and every other reference field still point to the
            // same objects as the original.
            ExtensibleMullQuestion oClone = (ExtensibleMullQuestion)MemberwiseClone();
            // The copy gets its own AnswerList holding the same Answer objects. Adding or removing
            // answers on the copy leaves the original's list alone, but edits to an Answer show in
            // both. If Answers is null, the copy's Answers stays null.
            if (Answers != null)
            {
                oClone.Answers = new AnswerList();
                oClone.Answers.AddRange(Answers);
            }
            return oClone;
        }

        /// <summary>Answers the question with its default answer (by name), or its first answer when none matches.</summary>
        public void SetDefaultAnswer()
        {
            Answer oDefault = null;
            if (Answers != null)
            {
                // Returns the first answer in list order whose backend or display name equals
                // DefaultAnswer, ignoring case; for example, "white" matches "White". If
                // DefaultAnswer is null, it matches only an answer whose name is null.
                oDefault = Answers.Find(a => string.Equals(a.BackendName, DefaultAnswer, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(a.DisplayName, DefaultAnswer, StringComparison.OrdinalIgnoreCase));
                if (oDefault == null && Answers.Count > 0)
                {
                    oDefault = Answers[0];
                }
            }
            // CurrentAnswer is overwritten even when Answers is null or empty, so in those cases a
            // previous answer is cleared to null.
            CurrentAnswer = oDefault;
        }

        public string DefaultAnswer { get; set; }
        public Answer CurrentAnswer { get; set; }

        private string m_sCurrentStringValue = string.Empty;
        /// <summary>The value of a text question (empty when unanswered).</summary>
        public string CurrentStringValue
        {
            get { return m_sCurrentStringValue; }
            // A null value is stored as an empty string, so the getter never returns null.
            set { m_sCurrentStringValue = value ?? string.Empty; }
        }
    }
}
