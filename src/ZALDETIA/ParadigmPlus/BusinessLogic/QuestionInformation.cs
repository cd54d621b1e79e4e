// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>A question as shown to the user, with its answers.</summary>
    public class QuestionInformation
    {

        public QuestionClass QuestionClass { get; set; }
        public List<TreeNode> TreeNodeAnswers { get; set; }
        public string QuestionText { get; set; }
        public Question Question { get; set; }
        public int BrandID { get; set; }
        public List<Int32> NomenclatureAnswerBrandIDs { get; set; }
        public string UnansweredAnswerImagePath { get; set; }
        public string AnswerText { get; set; }
        public int? AnswerBrandID { get; set; }
        public bool EnteredViaTextBox { get; set; }
        public List<AWindow> TargetWindows { get; set; }
        public AWindowset Windowset { get; set; }
        public int? WrappingIndex { get; set; }
        public bool MatchesAssessment { get; set; }
        public QuestionGroup QuestionGroup { get; set; }
        public Dimension Dimension { get; set; }
        public List<AGrilleApp> GrilleApps { get; set; }
        public AGrilleApp SelectedGrilleApp { get; set; }
        public List<AGrillePattern> GrillePatterns { get; set; }
        public AGrillePattern SelectedGrillePattern { get; set; }
        public FacingTypes FacingType { get; set; }
        public bool? IsSpecialOrder { get; set; }
        public List<MullTypes> MullTypes { get; set; }
        public MullTypes CurrentMullType { get; set; }
        public List<MullOption> MullOptions { get; set; }
        public object CurrentMullOption { get; set; }
        public MullList SourceMulls { get; set; }
        public List<Answer> MullValues { get; set; }
        public Answer CurrentMullValue { get; set; }
        public bool AllowCustomMullValue { get; set; }
        public string CurrentCustomMullValue { get; set; }
        public CommonMirrorAnswer CurrentMullMirror { get; set; }
        public ExtensibleMullQuestion ExtensibleMullQuestion { get; set; }
        public bool IsLocked { get; set; }
        /// <summary>The IDs of the windows the question was asked for.</summary>
        public List<Guid> SourceWindowGuids { get; set; }
        public Guid UniqueIdentifier { get; set; }
        public StopTypeEnum StopType { get; set; }
        public TreeNode TreeNode { get; set; }
        public System.Collections.ArrayList PartsTreeNodeAnswers { get; set; }
        public QuestionTypes? QuestionType { get; set; }
        public int? AnswerIntID { get; set; }
        public object AnswerTreeNode { get; set; }
        public string AnswerOverrideDisplayText { get; set; }
        public bool IsDiffersBreakoutQuestion { get; set; }
        public int DiffersBreakoutIndex { get; set; }

        /// <summary>True when the user has not answered the question yet.</summary>
        public bool IsUnanswered()
        {
            return string.IsNullOrEmpty(AnswerText) && AnswerIntID == 0;
        }
        public List<QuestionInformation> SubQuestions { get; set; }

        /// <summary>The question is asked per unit: its sub-questions are the units' breakouts.</summary>
        public bool HasDiffersBreakoutQuestions
        {
            get { return SubQuestions != null && SubQuestions.Exists(q => q.IsDiffersBreakoutQuestion); }
        }

        /// <summary>The label of the unit a breakout question stands for (as the drawing marks the unit).</summary>
        public string DiffersVisualIndicator { get; set; }

        /// <summary>The ID of the catalogue record the question shows: its dimension, else its question, else its extensible mull question (null: none).</summary>
        public string GetQuestionRecordID()
        {
            if (Dimension != null)
                return Dimension.DimensionID.ToString();
            if (Question != null)
                return Question.QuestionID.ToString();
            return ExtensibleMullQuestion != null && ExtensibleMullQuestion.IntQuestionID.HasValue ? ExtensibleMullQuestion.IntQuestionID.Value.ToString() : null;
        }
    }
}
