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
        public List<Answer> Question { get; set; }
        public int BrandID { get; set; }
        public List<Int32> NomenclatureAnswerBrandIDs { get; set; }
        public string UnansweredAnswerImagePath { get; set; }
        public string AnswerText { get; set; }
        public int AnswerBrandID { get; set; }
        public bool EnteredViaTextBox { get; set; }
        public List<AWindow> TargetWindows { get; set; }
        public object Windowset { get; set; }
        public int WrappingIndex { get; set; }
        public bool MatchesAssessment { get; set; }
        public object QuestionGroup { get; set; }
        public List<Answer> Dimension { get; set; }
        public List<AGrilleApp> GrilleApps { get; set; }
        public bool SelectedGrilleApp { get; set; }
        public List<AGrillePattern> GrillePatterns { get; set; }
        public bool SelectedGrillePattern { get; set; }
        public object FacingType { get; set; }
        public bool IsSpecialOrder { get; set; }
        public List<MullTypes> MullTypes { get; set; }
        public object CurrentMullType { get; set; }
        public List<MullOption> MullOptions { get; set; }
        public object CurrentMullOption { get; set; }
        public object SourceMulls { get; set; }
        public List<Answer> MullValues { get; set; }
        public string CurrentMullValue { get; set; }
        public bool AllowCustomMullValue { get; set; }
        public string CurrentCustomMullValue { get; set; }
        public object CurrentMullMirror { get; set; }
        public List<ExtensibleMullAnswer> ExtensibleMullQuestion { get; set; }
        public bool IsLocked { get; set; }
        public Guid UniqueIdentifier { get; set; }
        public bool StopType { get; set; }
        public int TreeNode { get; set; }
        public object PartsTreeNodeAnswers { get; set; }
        public object QuestionType { get; set; }
        public int AnswerIntID { get; set; }
        public object AnswerTreeNode { get; set; }
        public string AnswerOverrideDisplayText { get; set; }
        public bool IsDiffersBreakoutQuestion { get; set; }
        public bool DiffersBreakoutIndex { get; set; }
    }
}
