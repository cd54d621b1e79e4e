using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.DECGraphic.Steps;

namespace ParadigmPlus.Tests
{
    public class StepsConfiguratorTests
    {
        private static readonly Guid ColorID = Guid.NewGuid(), HardwareID = Guid.NewGuid(), WidthID = Guid.NewGuid();

        private static QuestionInformation Asked(string name, Guid id, bool dimension = false)
        {
            var q = new QuestionInformation { QuestionClass = QuestionClass.WindowQuestion, QuestionText = name };
            if (dimension) q.Dimension = new Dimension { DimensionID = id };
            else q.Question = new Question(name) { QuestionID = id };
            return q;
        }

        // The step set as the catalogue holds it: step 20 "Size" shown first, step 10 "Options" second;
        // member IDs as the database gives them back (upper case).
        private static AvailableStepSetInformation StepSet()
        {
            var set = new AvailableStepSetInformation();
            set.Steps.Add(10, new AvailableStepInformation(10, "Options") { DisplayOrder = 2 });
            set.Steps.Add(20, new AvailableStepInformation(20, "Size") { DisplayOrder = 1 });
            set.AddQuestionToStep(new AvailableStepQuestion(HardwareID.ToString().ToUpper(), AvailableStepQuestionTypes.Question, null, 2), 10);
            set.AddQuestionToStep(new AvailableStepQuestion(ColorID.ToString().ToUpper(), AvailableStepQuestionTypes.Question, null, 1), 10);
            set.AddQuestionToStep(new AvailableStepQuestion(WidthID.ToString().ToUpper(), AvailableStepQuestionTypes.WindowDimension, null, 1), 20);
            return set;
        }

        private static List<QuestionSectionInformation> Sections(params QuestionInformation[] questions)
        {
            var section = new QuestionSectionInformation { SectionName = "Unit" };
            foreach (var q in questions) section.AddSubQuestion(q);
            return new List<QuestionSectionInformation> { section };
        }

        // Job: step navigation of the step-by-step configurator. The questions go into the catalogue's steps
        // in display order, the questions no step names follow in a step named after their section, and
        // the next-step button walks them in that order.
        [Fact]
        public void QuestionsAreSortedIntoStepsAndWalkedInOrder()
        {
            QuestionInformation color = Asked("Color", ColorID), hardware = Asked("Hardware", HardwareID),
                width = Asked("Width", WidthID, dimension: true), screen = Asked("Screen", Guid.NewGuid());

            StepSetInformation steps = StepHelper.GetActiveStepsFromQandA(Sections(hardware, screen, width, color), StepSet(), true);

            Assert.Equal(new[] { "Size", "Options", "Unit" }, steps.Steps.Select(s => s.DisplayName));
            Assert.Equal(new[] { width }, steps.GetStepByID(0).Questions);
            Assert.Equal(new[] { color, hardware }, steps.GetStepByID(1).Questions);
            Assert.Equal(new[] { screen }, steps.GetStepByID(2).Questions);
            Assert.Equal("Options", steps.GetNextStep(0).DisplayName);
            Assert.Null(steps.GetNextStep(2));
        }

        // Without all questions the unnamed ones are left out and a step none of whose questions is asked
        // is not shown; restricting to some questions can empty a step, which then stays.
        [Fact]
        public void StepsWithoutAskedQuestionsAreLeftOutAndRestrictingKeepsEmptiedSteps()
        {
            QuestionInformation color = Asked("Color", ColorID), screen = Asked("Screen", Guid.NewGuid());

            StepSetInformation steps = StepHelper.GetActiveStepsFromQandA(Sections(screen, color), StepSet(), false);
            Assert.Equal(new[] { "Options" }, steps.Steps.Select(s => s.DisplayName));
            Assert.Equal(new[] { color }, steps.Steps[0].Questions);

            steps = StepHelper.GetActiveStepsFromQandA(Sections(screen, color), StepSet(), true, new HashSet<QuestionInformation> { screen });
            Assert.Equal(new[] { "Options", "Unit" }, steps.Steps.Select(s => s.DisplayName));
            Assert.Empty(steps.Steps[0].Questions);
            Assert.Equal(new[] { screen }, steps.Steps[1].Questions);
        }

        // A question is the member of the kind it is: a window dimension never matches a question member
        // with the same ID, and grille or wrapping questions are their own kinds.
        [Fact]
        public void QuestionKindDecidesTheMemberItMatches()
        {
            var sizeAsQuestion = new AvailableStepSetInformation();
            sizeAsQuestion.Steps.Add(1, new AvailableStepInformation(1, "Size"));
            sizeAsQuestion.AddQuestionToStep(new AvailableStepQuestion(WidthID.ToString(), AvailableStepQuestionTypes.Question, null, 0), 1);

            Assert.Empty(StepHelper.GetActiveStepsFromQandA(Sections(Asked("Width", WidthID, dimension: true)), sizeAsQuestion, false).Steps);
            Assert.Equal(AvailableStepQuestionTypes.GrillePat, StepHelper.GetStepQuestionTypeFromQuestion(new QuestionInformation { QuestionClass = QuestionClass.CommonGrillePattern }));
            Assert.Equal(AvailableStepQuestionTypes.Wrapping, StepHelper.GetStepQuestionTypeFromQuestion(new QuestionInformation { QuestionClass = QuestionClass.WrappingQuestion }));
            Assert.Null(StepHelper.GetStepQuestionTypeFromQuestion(new QuestionInformation { QuestionClass = QuestionClass.WindowTreeNode }));
        }
    
        // Job: a quick code typed in the configurator (AddFormBusinessLogic.PerformQuickCode). A standard code of
        // a brand the group is not of starts a new group of that brand with the code's windowset, as wide as the
        // code says; a plain code waits for its layout, and a code of an unknown windowset is refused.
        [Fact]
        public void AQuickCodePutsItsWindowsetIntoANewGroupOfItsBrand()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                AddFormBusinessLogic oLogic = new AddFormBusinessLogic(new MultiBrandDataAccess(oCatalogue.DataAccess), null, false);
                AWindowGroup oGroup = null;
                bool bChangingUnit;

                PerformQuickCodeResult eResult = oLogic.PerformQuickCode(new QuickCode { BrandID = 0, WSID = 7, NumberWide = 2, QuickCodeType = QuickCodeTypes.WindowStandard }, ref oGroup, out bChangingUnit);

                Assert.Equal(PerformQuickCodeResult.Success, eResult);
                Assert.True(bChangingUnit);
                AWindowset oSet = Assert.Single(oGroup.WindowSets.Cast<AWindowset>());
                Assert.Equal(7, oSet.WSID);
                Assert.Equal(2, oSet.NumberWide);

                AWindowGroup oSameGroup = oGroup;
                Assert.Equal(PerformQuickCodeResult.ChoosingLayout, oLogic.PerformQuickCode(new QuickCode { BrandID = 0, WSID = 7, QuickCodeType = QuickCodeTypes.QuickCode }, ref oSameGroup, out bChangingUnit));
                Assert.False(bChangingUnit);
                Assert.Same(oGroup, oSameGroup);
                Assert.Equal(PerformQuickCodeResult.Cancel, oLogic.PerformQuickCode(new QuickCode { BrandID = 0, WSID = 99 }, ref oSameGroup, out bChangingUnit));
            }
        }

        private static AWindowGroup SampleGroup(MullingWorkflows Workflow)
        {
            SamplePK.SampleClassFactory oFactory = new SamplePK.SampleClassFactory();
            AWindowGroup oGroup = (AWindowGroup)oFactory.GetObject("windowgroup", (object)1);
            AWindowset oSet = (AWindowset)oFactory.GetObject("windowset", "7", null, 1);
            oSet.ParentWindowGroup = oGroup;
            oGroup.WindowSets.Add(oSet);
            oGroup.MullingWorkflow = Workflow;
            return oGroup;
        }

        // The mull button offers what the group's mulling workflow allows, a copy too when copying is allowed;
        // nothing for a booked line, a standard being added or a workflow the configurator does not support.
        [Fact]
        public void MullingActionsFollowTheGroupsWorkflowAndNoneForABookedLine()
        {
            var lSupported = new List<MullingWorkflows> { MullingWorkflows.SideBySide, MullingWorkflows.Overlap };

            Assert.Equal(new List<MullingActions> { MullingActions.SideBySide, MullingActions.SideBySideNoStackingRules, MullingActions.MullCopyWindowset },
                BusinessLogicDEC.DetermineAllowedMullingActions(SampleGroup(MullingWorkflows.SideBySide), false, false, false, false, true, lSupported, 0));
            Assert.Equal(new List<MullingActions> { MullingActions.SingleUnitOverlap },
                BusinessLogicDEC.DetermineAllowedMullingActions(SampleGroup(MullingWorkflows.Overlap), false, false, false, false, false, lSupported, 0));
            Assert.Empty(BusinessLogicDEC.DetermineAllowedMullingActions(SampleGroup(MullingWorkflows.SideBySide), true, false, false, false, true, lSupported, 0));
            Assert.Empty(BusinessLogicDEC.DetermineAllowedMullingActions(SampleGroup(MullingWorkflows.SideBySide), false, true, false, false, true, lSupported, 0));
            Assert.Empty(BusinessLogicDEC.DetermineAllowedMullingActions(SampleGroup(MullingWorkflows.Custom), false, false, false, false, true, lSupported, 0));
        }
    }
}
