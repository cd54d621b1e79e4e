/*
 * Tests the business logic on the sample window set 7: answer lists for a question, the product
 * tree, saving preferences, nomenclature search and assessment mismatches, recorded answer
 * changes, and global changes. NewGroupWithSampleWindowset builds a group with an app config and
 * one window set linked to it in both directions. Tests that need database data use
 * ConfiguratorCatalogue. The nomenclature tests add tables to its database with RunOnCatalogue and
 * open a second data access for brand 1 through OpenNomenclatureBrand. Question and answer IDs are
 * taken from the sample objects and bound as parameters, so the inserted rows refer to the same
 * objects the tests compare.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Xunit;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.BusinessLogic.SavedState;

namespace ParadigmPlus.Tests
{
    /// <summary>012 business logic on a window set of the sample product library (stubs/SamplePK).</summary>
    public class BusinessLogic012Tests
    {
        /// <summary>
        /// Links the set to the group both ways: the group lists the set, and the set's
        /// ParentWindowGroup points back at the group.
        /// </summary>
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
            Question oColor = oOptions.Questions[0];
            // The colour's answers are White, Tan, Bronze, so index 1 makes Tan the current
            // answer.
            oColor.CurrentAnswer = oColor.Answers[1];
            QuestionInformation oInfo = new QuestionInformation
            {
                QuestionClass = QuestionClass.WindowQuestion, Question = oColor, QuestionGroup = oOptions, TargetWindows = new List<AWindow> { oWindow }
            };

            AnswerTag oSelected;
            // bBlank is passed by ref, starting from false.
            bool bBlank = false;
            List<AnswerTag> lAnswers = BusinessLogicQandA.GetAnswersForQuestion(oInfo, out oSelected, ref bBlank, false, new NumericDisplayParameters(), oGroup, false, null).ToList();

            // The answer list keeps the question's own answer order.
            Assert.Equal(new[] { "White", "Tan", "Bronze" }, lAnswers.Select(a => a.AnswerText));
            Assert.NotNull(oSelected);
            Assert.Equal("Tan", oSelected.AnswerText);
        }
        [Fact]
        public void TheProductTreeOfTheCatalogueHoldsItsWindowSets()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                // A multi-brand wrapper over the single catalogue brand.
                ItemBusinessLogic oLogic = new ItemBusinessLogic(new MultiBrandDataAccess(oCatalogue.DataAccess), oCatalogue.DataAccess.ParadigmPlusAppConfig, null);

                ZALDETIA.ParadigmPlus.Data.TreeNodeList lTree = oLogic.GetProductTree(null, true, true, false, null, false, false, -1);

                // Tree row 1 has parent 0, so it is the only root; its one child is window set 7,
                // whose TreeID is 1.
                ZALDETIA.ParadigmPlus.Data.TreeNode oNode = Assert.Single(lTree);
                Assert.Equal("Double hungs", oNode.DisplayName);
                Assert.Single(oNode.Children);
            }
        }

        [Fact]
        public void TheAnswersOfAConfiguredUnitAreSavedAsTheBrandsPreferences()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                AWindowset oSet;
                AWindowGroup oGroup = NewGroupWithSampleWindowset(out oSet);
                // Answers[2] is Bronze.
                oSet.Windows[0].QuestionGroups[0].Questions[0].CurrentAnswer = oSet.Windows[0].QuestionGroups[0].Questions[0].Answers[2];
                // The group is serialized and converted back using the catalogue's data access.
                oGroup = new Convertor(true, null, true).ConvertConfigToWG(oGroup.GetSerialization(), new ConvertLIMToWGParams { DataAccess = oCatalogue.DataAccess, UpdateTheWorld = true });
                // One preference group for brand 0, with an Options header asking for Bronze on
                // Color and on Grille Type.
                PreferenceGroupList lPreferenceGroups = new PreferenceGroupList { new PreferenceGroup { BrandID = 0, GroupName = "Sample", BackendName = "##NONE##" } };
                clsPrefHeader oHeader = new clsPrefHeader { Name = "Options" };
                foreach (string sQuestion in new[] { "Color", "Grille Type" })
                {
                    clsPrefQuestion oQuestion = new clsPrefQuestion { Name = sQuestion };
                    oQuestion.Answers.Add(new clsPrefAnswer { Name = "Bronze" });
                    oHeader.AddQuestion(oQuestion);
                }
                lPreferenceGroups[0].Headers.Add(oHeader);

                // UpdateConfigurationPreferences must be true for the answers to be saved.
                BusinessLogicQandA.SavePreferenceChanges(oGroup, new ConfiguratorAppObject { UpdateConfigurationPreferences = true }, lPreferenceGroups, null);

                // the colour the unit has is saved; the unit has no grille type to save
                ZALDETIA.CommonLibrary.Preferences.clsPreferences oSaved = Assert.Single(oCatalogue.Preferences);
                Assert.Equal("Color", oSaved.Name);
                Assert.Equal("Bronze", oSaved.AnswerName);
                // The header name comes from the preference header the question was listed under.
                Assert.Equal("Options", oSaved.HeaderName);
            }
        }

        /// <summary>Runs the statements on the catalogue, with the values bound as @0, @1, ...</summary>
        private static void RunOnCatalogue(string Database, object[] Values, params string[] Statements)
        {
            // Each call opens its own connection, and the using block closes it.
            using (SQLiteConnection oConn = new SQLiteConnection("Data Source=" + Database))
            {
                oConn.Open();
                foreach (string sql in Statements)
                {
                    using (SQLiteCommand oCmd = new SQLiteCommand(sql, oConn))
                    {
                        // Value i is bound only to statements that contain "@i", and as text,
                        // matching the TEXT ID columns.
                        for (int i = 0; i < Values.Length; i++)
                            if (sql.Contains("@" + i)) oCmd.Parameters.AddWithValue("@" + i, Values[i].ToString());
                        oCmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Brand 1 defines the nomenclature (the sample window set, version V1); brand 0 maps the nomenclature answer
        /// (question @0, answer @1) to its window set 7. Returns brand 1's data access on the catalogue, with the configurator's PK classes.
        /// </summary>
        private static ZALDETIA.ParadigmPlus.Data.LocalDataAccess OpenNomenclatureBrand(ConfiguratorCatalogue Catalogue, Question Question)
        {
            // Creates and fills nomenclature 1 ('WINDOWS') for window set 7, version 11 ('V1')
            // with the product description 'Bronze double hung', and one row mapping the
            // question's current answer to window set 7. CREATE TABLE has no IF NOT EXISTS, so
            // this can run only once per catalogue.
            RunOnCatalogue(Catalogue.Database, new object[] { Question.QuestionID, Question.CurrentAnswer.ID },
                "CREATE TABLE Nomenclatures (ID INTEGER, BackendName TEXT, WindowSetID INTEGER, NomenclatureRole INTEGER, RootNodeID INTEGER)",
                "INSERT INTO Nomenclatures VALUES (1, 'WINDOWS', 7, 0, 0)",
                "CREATE TABLE NomenclatureVersions (ID INTEGER, NomenclatureID INTEGER, BackendName TEXT, DisplayName TEXT, EffectiveFrom TEXT)",
                "INSERT INTO NomenclatureVersions VALUES (11, 1, 'V1', 'Version 1', '2020-01-01 00:00:00')",
                "CREATE TABLE NomenclatureVersionsToWindowSets (VersionID INTEGER, WindowSetID INTEGER, ProductDescription TEXT)",
                "INSERT INTO NomenclatureVersionsToWindowSets VALUES (11, 7, 'Bronze double hung')",
                "CREATE TABLE NomenclatureAnswersToWindowSets (VersionID INTEGER, NomenclatureQuestionID TEXT, NomenclatureAnswerID TEXT, WindowSetID INTEGER)",
                "INSERT INTO NomenclatureAnswersToWindowSets VALUES (11, @0, @1, 7)");
            // Brand 1 is the one marked as defining the nomenclature.
            ZALDETIA.CommonLibrary.Brands.BrandList lBrands = new ZALDETIA.CommonLibrary.Brands.BrandList { new ZALDETIA.CommonLibrary.Brands.Brand { BrandID = 1, DefinesNomenclature = true } };
            ZALDETIA.ParadigmPlus.Data.LocalDataAccess oNomenclatureData = new ZALDETIA.ParadigmPlus.Data.LocalDataAccess();
            // Opens the same database file with the configurator's class factory, but as brand 1.
            oNomenclatureData.Initialize(Catalogue.Database, null, null, string.Empty, Catalogue.DataAccess.ClassFactory, null, null, null, ZALDETIA.ParadigmPlus.Data.PKDataMethods.PKGenClass,
                new ParadigmPlusAppConfig { Brands = lBrands }, 1, new System.Collections.Hashtable(), System.DateTime.Today, System.DateTime.Today, false, null,
                lBrands, 1, ManufacturerMeasurementTypes.DecimalInches, ManufacturerMeasurementTypes.DecimalInches, string.Empty,
                null, null, null, null, null, null, System.DateTime.Today, null, null, null, WebConfiguratorContext.WinForm);
            // The caller owns the returned data access and disposes of it.
            return oNomenclatureData;
        }

        [Fact]
        public void ANomenclatureSearchFindsTheProductBrandsWindowSetsMappedToTheAnswers()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                AWindowset oSet;
                AWindowGroup oNomenclature = NewGroupWithSampleWindowset(out oSet);
                Question oColor = oSet.Windows[0].QuestionGroups[0].Questions[0];
                oColor.CurrentAnswer = oColor.Answers[2];
                // Removes the glass question, leaving only the colour in the group.
                oSet.Windows[0].QuestionGroups[0].Questions.RemoveAt(1);
                using (ZALDETIA.ParadigmPlus.Data.LocalDataAccess oNomenclatureData = OpenNomenclatureBrand(oCatalogue, oColor))
                {
                    oNomenclature.DataAccess = oNomenclatureData;
                    MultiBrandDataAccess oBrands = new MultiBrandDataAccess(new ZALDETIA.ParadigmPlus.Data.IAppDataAccess[] { oCatalogue.DataAccess, oNomenclatureData });

                    // The one result is window set 7, described by the version's product
                    // description.
                    NomenclatureSearchResult oFound = Assert.Single(BusinessLogicNomenclature.GetNomenclatureSearchResults(oBrands, oNomenclature, -1, false, NomenclatureRoles.Applied));
                    Assert.Equal(7, oFound.WindowSetID);
                    Assert.Equal("Bronze double hung", oFound.Description);
                    // White has no mapping row, so the search finds nothing.
                    oColor.CurrentAnswer = oColor.Answers[0];
                    Assert.Empty(BusinessLogicNomenclature.GetNomenclatureSearchResults(oBrands, oNomenclature, -1, false, NomenclatureRoles.Applied));
                }
            }
        }

        [Fact]
        public void AnAssessmentReportsTheAnswersAndWindowSetItsConfiguredUnitDoesNotMapBackTo()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                // the assessment (nomenclature brand 1) asks for Bronze; the configured unit is brand 0's window set 7
                AWindowset oSet, oConfiguredSet;
                AWindowGroup oAssessment = NewGroupWithSampleWindowset(out oSet);
                Question oColor = oSet.Windows[0].QuestionGroups[0].Questions[0];
                oColor.CurrentAnswer = oColor.Answers[2];
                AWindowGroup oConfigured = NewGroupWithSampleWindowset(out oConfiguredSet);
                oConfigured.DataAccess = oCatalogue.DataAccess;
                Question oConfiguredColor = oConfiguredSet.Windows[0].QuestionGroups[0].Questions[0];
                Question oGlass = oSet.Windows[0].QuestionGroups[0].Questions[1];
                // The layout question exists only in the test; it is not part of the sample window
                // set.
                Question oLayout = new Question("Layout", ZALDETIA.ParadigmPlus.QuestionTypes.List, true, true, true) { QuestionID = System.Guid.NewGuid() };
                oLayout.Answers.Add(new Answer("Two wide", true, 0) { ID = System.Guid.NewGuid() });
                // brand 0's mapping rules of version 11: the nomenclature's Bronze (rule 1) and Tan (rule 2) each from the unit's
                // colour of that name; its Clear glass (rule 3) only on window set 7 laid out two wide
                RunOnCatalogue(oCatalogue.Database, new object[] { oColor.QuestionID, oColor.Answers[2].ID, oColor.Answers[1].ID, oGlass.QuestionID, oGlass.Answers[0].ID, oLayout.QuestionID, oLayout.Answers[0].ID },
                    "CREATE TABLE NomenclatureMappingRules (ID INTEGER, VersionID INTEGER, NomenclatureQuestionID TEXT, NomenclatureAnswerID TEXT, RuleOrder INTEGER)",
                    "INSERT INTO NomenclatureMappingRules VALUES (1, 11, @0, @1, 1), (2, 11, @0, @2, 2), (3, 11, @3, @4, 3)",
                    "CREATE TABLE NomenclatureMappingRulesToAnswers (VersionID INTEGER, RuleID INTEGER, QuestionID TEXT, AnswerID TEXT, GroupID TEXT, GroupOrder INTEGER, QuestionOrder INTEGER)",
                    "INSERT INTO NomenclatureMappingRulesToAnswers VALUES (11, 1, @0, @1, NULL, 1, 0), (11, 2, @0, @2, NULL, 1, 0)",
                    "CREATE TABLE NomenclatureMappingRulesToWindowSets (VersionID INTEGER, RuleID INTEGER, WindowSetID INTEGER)",
                    "INSERT INTO NomenclatureMappingRulesToWindowSets VALUES (11, 3, 7)",
                    "CREATE TABLE NomenclatureMappingRulesToLayoutAnswers (VersionID INTEGER, RuleID INTEGER, QuestionID TEXT, AnswerID TEXT)",
                    "INSERT INTO NomenclatureMappingRulesToLayoutAnswers VALUES (11, 3, @5, @6)",
                    "CREATE TABLE NomenclatureMappingRulesToTemplates (VersionID INTEGER, RuleID INTEGER, TemplateType INTEGER, TemplateID INTEGER)",
                    "CREATE TABLE NomenclatureMappingRulesToWrappingAnswers (VersionID INTEGER, RuleID INTEGER, QuestionID TEXT, AnswerID TEXT, GroupID TEXT, GroupOrder INTEGER, QuestionOrder INTEGER)",
                    "CREATE TABLE NomenclatureMappingRulesToGrillePatterns (VersionID INTEGER, RuleID INTEGER, GrillePatternID INTEGER)",
                    "CREATE TABLE NomenclatureMappingRulesToGrilleApps (VersionID INTEGER, RuleID INTEGER, GrilleAppID INTEGER)");
                using (ZALDETIA.ParadigmPlus.Data.LocalDataAccess oNomenclatureData = OpenNomenclatureBrand(oCatalogue, oColor))
                {
                    oAssessment.DataAccess = oNomenclatureData;

                    oConfiguredColor.CurrentAnswer = oConfiguredColor.Answers[2];
                    // A configured Bronze maps back by rule 1 to the assessment's Bronze, so the
                    // result is null, not an empty list.
                    Assert.Null(BusinessLogicNomenclature.DetermineAssessmentQAndAMismatches(oConfigured, oAssessment, null));

                    oConfiguredColor.CurrentAnswer = oConfiguredColor.Answers[1];
                    // A configured Tan maps by rule 2 to Tan, which differs from the assessment's
                    // Bronze, giving one question mismatch on COLOR.
                    AssessmentMismatchQuestion oMismatch = Assert.Single(BusinessLogicNomenclature.DetermineAssessmentQAndAMismatches(oConfigured, oAssessment, null));
                    Assert.Equal(AssessmentMismatchQuestion.AssessmentMismatchTypes.Question, oMismatch.MismatchType);
                    Assert.Equal("COLOR", oMismatch.BackendName);

                    // the clear glass needs the two wide layout
                    Assert.True(BusinessLogicNomenclature.HasLayoutQuestionMismatches(oConfigured, oAssessment));
                    oLayout.CurrentAnswer = oLayout.Answers[0];
                    oConfiguredSet.LayoutQuestions = new QuestionList { oLayout };
                    // With the layout question answered Two wide on the set, the mismatch is gone.
                    Assert.False(BusinessLogicNomenclature.HasLayoutQuestionMismatches(oConfigured, oAssessment));

                    // a window set the nomenclature has no version for maps back to no window set
                    oConfiguredSet.WSID = 8;
                    // Only window set 7 has a version row, so set 8 gives a window set mismatch.
                    Assert.Equal(AssessmentMismatchQuestion.AssessmentMismatchTypes.WindowSet, Assert.Single(BusinessLogicNomenclature.DetermineAssessmentQAndAMismatches(oConfigured, oAssessment, null)).MismatchType);
                }
            }
        }

        [Fact]
        public void ARecordedAnswerIsSavedAndLoadedByPosition()
        {
            AWindowset oSet;
            AWindowGroup oGroup = NewGroupWithSampleWindowset(out oSet);
            QuestionGroup oOptions = oSet.Windows[0].QuestionGroups[0];
            QuestionSectionInformation oSection = new QuestionSectionInformation();
            foreach (Question oQuestion in oOptions.Questions)
            {
                // Questions are added in group order, so each sub-question's index equals its
                // position in the group.
                oSection.AddSubQuestion(new QuestionInformation
                {
                    QuestionClass = QuestionClass.WindowQuestion, Question = oQuestion, QuestionGroup = oOptions, TargetWindows = oSet.Windows, UniqueIdentifier = System.Guid.NewGuid()
                });
            }
            // Index 1 is the glass question.
            QuestionInformation oGlass = oSection.SubQuestions[1];
            AnswerTag oSelected;
            bool bBlank = false;
            List<AnswerTag> lAnswers = BusinessLogicQandA.GetAnswersForQuestion(oGlass, out oSelected, ref bBlank, false, new NumericDisplayParameters(), oGroup, false, null).ToList();

            // Records choosing the second offered answer and serializes it to bytes.
            byte[] abSaved = RecordedChange.ApplyMultichoiceAnswer(new List<QuestionSectionInformation> { oSection }, oGlass, lAnswers, lAnswers[1]).GetBinarySerialization();
            RecordedChange oLoaded = RecordedChange.FinishAndNew();
            oLoaded.LoadBinarySerialization(abSaved);

            Assert.Equal(RecordedActions.ApplyMultichoiceAnswer, oLoaded.Action);
            // The change is stored by position: question 1 in the section and answer 1 in the
            // offered list.
            Assert.Equal(1, oLoaded.QuestionIndex);
            Assert.Equal(1, oLoaded.AnswerIndex);
            Assert.False(oLoaded.DisallowRestore);
            // an answer the session does not offer is recorded, but cannot be restored
            Assert.True(RecordedChange.ApplyMultichoiceAnswer(new List<QuestionSectionInformation> { oSection }, oGlass, lAnswers.Take(1), lAnswers[1]).DisallowRestore);
        }

        [Fact]
        public void AGlobalChangeOfAWindowQuestionGivesEachWindowTheNewAnswer()
        {
            AWindowset oSet;
            AWindowGroup oGroup = NewGroupWithSampleWindowset(out oSet);
            oGroup.CalcMullWindowGroups(false);
            GlobalChangeList lChanges = new GlobalChangeList { new GlobalChange { Name = "Color", ReplacementValue = "Bronze" } };
            GlobalChangesResultInfoList lResults = new GlobalChangesResultInfoList();
            // bSuccess starts true and bChanged false, so the asserts below show the call kept the
            // one and set the other.
            bool bSuccess = true, bChanged = false;
            AWindowGroup oConfigured = null;

            // An empty list of line IDs and the full int range are passed.
            BusinessLogicGlobalChanges.ApplyGlobalChangesToWindowQuestions(oGroup, lChanges, new List<System.Guid>(), true, true, true, ref bSuccess, ref bChanged,
                lResults, false, int.MinValue, int.MaxValue, null, false, ref oConfigured);

            Question oColor = oSet.Windows[0].QuestionGroups[0].Questions[0];
            Assert.True(bSuccess);
            Assert.True(bChanged);
            // The answer is compared by display name.
            Assert.Equal("Bronze", oColor.CurrentAnswer.DisplayName);
            Assert.NotEmpty(lResults);
        }

        // A product-selection global change on a line that has no unit yet is looked up in the product tree
        // (the first unit is read only when there is one); a product the tree does not hold is reported.
        [Fact]
        public void AProductSelectionChangeOnAnEmptyLineIsLookedUpInTheProductTree()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                // The group has no window sets at all.
                AWindowGroup oEmpty = (AWindowGroup)new SamplePK.SampleClassFactory().GetObject("windowgroup", (object)1);
                oEmpty.ParadigmPlusAppConfig = new ParadigmPlusAppConfig();
                oEmpty.DataAccess = oCatalogue.DataAccess;
                // oConfigured starts as the same group and is passed by ref.
                AWindowGroup oConfigured = oEmpty;
                GlobalChangesResultInfoList lResults = new GlobalChangesResultInfoList();
                // The catalogue's tree holds only Double hungs, so Casement cannot be found.
                GlobalChangeList lChanges = new GlobalChangeList { new GlobalChange { Name = "Product", ReplacementValue = "Casement", IsProductSelection = true, BrandID = oCatalogue.DataAccess.CurrentBrandID } };

                ApplyGlobalChangesToProductSelectionResult oResult = BusinessLogicGlobalChanges.ApplyGlobalChangesToProductSelection(oEmpty, lChanges, lResults, false, ref oConfigured,
                    new MultiBrandDataAccess(new ZALDETIA.ParadigmPlus.Data.IAppDataAccess[] { oCatalogue.DataAccess }), oEmpty.ParadigmPlusAppConfig, null, null, null);

                Assert.True(oResult.Success);
                // The call reports success but applies nothing, and records one
                // CouldNotChangeProductSelection result.
                Assert.False(oResult.AppliedChanges);
                Assert.Equal(GlobalChangeResult.CouldNotChangeProductSelection, Assert.Single(lResults).ResultCode);
            }
        }

        // One window showing the rule's window answers is enough, whatever the line's other units show.
        [Fact]
        public void MappedWindowAnswersShownByTheFirstUnitAreAvailableOnATwoUnitLine()
        {
            AWindowset oFirst;
            AWindowGroup oGroup = NewGroupWithSampleWindowset(out oFirst);
            AWindowset oSecond = (AWindowset)new SamplePK.SampleClassFactory().GetObject("windowset", "7", null, 1);
            oGroup.WindowSets.Add(oSecond);
            Question oColor = oFirst.Windows[0].QuestionGroups[0].Questions[0];
            // The second unit loses its colour question, so only the first unit has it.
            oSecond.Windows[0].QuestionGroups[0].Questions.RemoveAt(0);
            // The rule's one window answer is the colour question with its third answer.
            NomenclatureMappingRule oRule = new NomenclatureMappingRule { WindowAnswers = new QAPairList { new QAPair(oColor.QuestionID, oColor.Answers[2].ID) } };

            // The answer is available because the first unit has the colour question, even though
            // the second does not.
            Assert.True(BusinessLogicNomenclature.AreMappedAnswersAvailable(oGroup, oRule));
        }
    }
}
