using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ParadigmPlus.Tests
{
    /// <summary>012 business logic on a window set of the sample product library (stubs/SamplePK).</summary>
    public class BusinessLogic012Tests
    {
        private static AWindowGroup NewGroupWithSampleWindowset(out AWindowset Windowset)
        {
            SamplePK.SampleClassFactory oFactory = new SamplePK.SampleClassFactory();
            AWindowGroup oGroup = (AWindowGroup)oFactory.GetObject("windowgroup", (object)1);
            oGroup.ParadigmPlusAppConfig = new ParadigmPlusAppConfig();
            Windowset = (AWindowset)oFactory.GetObject("windowset", "7", null, 1);
            Windowset.ParentWindowGroup = oGroup;
            oGroup.WindowSets.Add(Windowset);
            return oGroup;
        }

        [Fact]
        public void AnswersForAWindowQuestionListTheQuestionsAnswersAndSelectTheCurrentOne()
        {
            AWindowset oSet;
            AWindowGroup oGroup = NewGroupWithSampleWindowset(out oSet);
            AWindow oWindow = oSet.Windows[0];
            QuestionGroup oOptions = oWindow.QuestionGroups[0];
            Question oColor = (Question)oOptions.Questions[0];
            oColor.CurrentAnswer = oColor.Answers[1];
            QuestionInformation oInfo = new QuestionInformation
            {
                QuestionClass = QuestionClass.WindowQuestion, Question = oColor, QuestionGroup = oOptions, TargetWindows = new List<AWindow> { oWindow }
            };

            AnswerTag oSelected;
            bool bBlank = false;
            List<AnswerTag> lAnswers = BusinessLogicQandA.GetAnswersForQuestion(oInfo, out oSelected, ref bBlank, false, new NumericDisplayParameters(), oGroup, false, null).ToList();

            Assert.Equal(new[] { "White", "Tan", "Bronze" }, lAnswers.Select(a => a.AnswerText));
            Assert.NotNull(oSelected);
            Assert.Equal("Tan", oSelected.AnswerText);
        }
        [Fact]
        public void AGlobalChangeOfAWindowQuestionGivesEachWindowTheNewAnswer()
        {
            AWindowset oSet;
            AWindowGroup oGroup = NewGroupWithSampleWindowset(out oSet);
            oGroup.CalcMullWindowGroups(false);
            GlobalChangeList lChanges = new GlobalChangeList { new GlobalChange { Name = "Color", ReplacementValue = "Bronze" } };
            GlobalChangesResultInfoList lResults = new GlobalChangesResultInfoList();
            bool bSuccess = true, bChanged = false;
            AWindowGroup oConfigured = null;

            BusinessLogicGlobalChanges.ApplyGlobalChangesToWindowQuestions(oGroup, lChanges, new List<System.Guid>(), true, true, true, ref bSuccess, ref bChanged,
                lResults, false, int.MinValue, int.MaxValue, null, false, ref oConfigured);

            Question oColor = (Question)oSet.Windows[0].QuestionGroups[0].Questions[0];
            Assert.True(bSuccess);
            Assert.True(bChanged);
            Assert.Equal("Bronze", oColor.CurrentAnswer.DisplayName);
            Assert.NotEmpty(lResults);
        }
    }
}
