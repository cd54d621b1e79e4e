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
        public void TheProductTreeOfTheCatalogueHoldsItsWindowSets()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                ItemBusinessLogic oLogic = new ItemBusinessLogic(new MultiBrandDataAccess(oCatalogue.DataAccess), oCatalogue.DataAccess.ParadigmPlusAppConfig, null);

                ZALDETIA.ParadigmPlus.Data.TreeNodeList lTree = oLogic.GetProductTree(null, true, true, false, null, false, false, -1);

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
                ((Question)oSet.Windows[0].QuestionGroups[0].Questions[0]).CurrentAnswer = ((Question)oSet.Windows[0].QuestionGroups[0].Questions[0]).Answers[2];
                oGroup = new Convertor(true, null, true).ConvertConfigToWG(oGroup.GetSerialization(), new ConvertLIMToWGParams { DataAccess = oCatalogue.DataAccess, UpdateTheWorld = true });
                PreferenceGroupList lPreferenceGroups = new PreferenceGroupList { new PreferenceGroup { BrandID = 0, GroupName = "Sample", BackendName = "##NONE##" } };
                clsPrefHeader oHeader = new clsPrefHeader { Name = "Options" };
                foreach (string sQuestion in new[] { "Color", "Grille Type" })
                {
                    clsPrefQuestion oQuestion = new clsPrefQuestion { Name = sQuestion };
                    oQuestion.Answers.Add(new clsPrefAnswer { Name = "Bronze" });
                    oHeader.AddQuestion(oQuestion);
                }
                lPreferenceGroups[0].Headers.Add(oHeader);

                BusinessLogicQandA.SavePreferenceChanges(oGroup, new ConfiguratorAppObject { UpdateConfigurationPreferences = true }, lPreferenceGroups, null);

                // the colour the unit has is saved; the unit has no grille type to save
                ZALDETIA.CommonLibrary.Preferences.clsPreferences oSaved = Assert.Single(oCatalogue.Preferences);
                Assert.Equal("Color", oSaved.Name);
                Assert.Equal("Bronze", oSaved.AnswerName);
                Assert.Equal("Options", oSaved.HeaderName);
            }
        }

        [Fact]
        public void ANomenclatureSearchFindsTheProductBrandsWindowSetsMappedToTheAnswers()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                // brand 1 defines the nomenclature (the sample window set, version V1); brand 0 maps its colour answer to window set 7
                AWindowset oSet;
                AWindowGroup oNomenclature = NewGroupWithSampleWindowset(out oSet);
                Question oColor = (Question)oSet.Windows[0].QuestionGroups[0].Questions[0];
                oColor.CurrentAnswer = oColor.Answers[2];
                oSet.Windows[0].QuestionGroups[0].Questions.RemoveAt(1);
                using (SQLiteConnection oConn = new SQLiteConnection("Data Source=" + oCatalogue.Database))
                {
                    oConn.Open();
                    foreach (string sql in new[] {
                        "CREATE TABLE Nomenclatures (ID INTEGER, BackendName TEXT, WindowSetID INTEGER, NomenclatureRole INTEGER, RootNodeID INTEGER)",
                        "INSERT INTO Nomenclatures VALUES (1, 'WINDOWS', 7, 0, 0)",
                        "CREATE TABLE NomenclatureVersions (ID INTEGER, NomenclatureID INTEGER, BackendName TEXT, DisplayName TEXT, EffectiveFrom TEXT)",
                        "INSERT INTO NomenclatureVersions VALUES (11, 1, 'V1', 'Version 1', '2020-01-01 00:00:00')",
                        "CREATE TABLE NomenclatureVersionsToWindowSets (VersionID INTEGER, WindowSetID INTEGER, ProductDescription TEXT)",
                        "INSERT INTO NomenclatureVersionsToWindowSets VALUES (11, 7, 'Bronze double hung')",
                        "CREATE TABLE NomenclatureAnswersToWindowSets (VersionID INTEGER, NomenclatureQuestionID TEXT, NomenclatureAnswerID TEXT, WindowSetID INTEGER)" })
                    {
                        using (SQLiteCommand oCmd = new SQLiteCommand(sql, oConn)) oCmd.ExecuteNonQuery();
                    }
                    using (SQLiteCommand oCmd = new SQLiteCommand("INSERT INTO NomenclatureAnswersToWindowSets VALUES (11, @Q, @A, 7)", oConn))
                    {
                        oCmd.Parameters.AddWithValue("@Q", oColor.QuestionID.ToString());
                        oCmd.Parameters.AddWithValue("@A", oColor.CurrentAnswer.ID.ToString());
                        oCmd.ExecuteNonQuery();
                    }
                }
                ZALDETIA.CommonLibrary.Brands.BrandList lBrands = new ZALDETIA.CommonLibrary.Brands.BrandList { new ZALDETIA.CommonLibrary.Brands.Brand { BrandID = 1, DefinesNomenclature = true } };
                using (ZALDETIA.ParadigmPlus.Data.LocalDataAccess oNomenclatureData = new ZALDETIA.ParadigmPlus.Data.LocalDataAccess())
                {
                    oNomenclatureData.Initialize(oCatalogue.Database, null, null, string.Empty, null, null, null, null, ZALDETIA.ParadigmPlus.Data.PKDataMethods.PKGenClass,
                        new ParadigmPlusAppConfig { Brands = lBrands }, 1, new System.Collections.Hashtable(), System.DateTime.Today, System.DateTime.Today, false, null,
                        lBrands, 1, ManufacturerMeasurementTypes.DecimalInches, ManufacturerMeasurementTypes.DecimalInches, string.Empty,
                        null, null, null, null, null, null, System.DateTime.Today, null, null, null, WebConfiguratorContext.WinForm);
                    oNomenclature.DataAccess = oNomenclatureData;
                    MultiBrandDataAccess oBrands = new MultiBrandDataAccess(new ZALDETIA.ParadigmPlus.Data.IAppDataAccess[] { oCatalogue.DataAccess, oNomenclatureData });

                    NomenclatureSearchResult oFound = Assert.Single(BusinessLogicNomenclature.GetNomenclatureSearchResults(oBrands, oNomenclature, -1, false, NomenclatureRoles.Applied));
                    Assert.Equal(7, oFound.WindowSetID);
                    Assert.Equal("Bronze double hung", oFound.Description);
                    oColor.CurrentAnswer = oColor.Answers[0];
                    Assert.Empty(BusinessLogicNomenclature.GetNomenclatureSearchResults(oBrands, oNomenclature, -1, false, NomenclatureRoles.Applied));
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
                oSection.AddSubQuestion(new QuestionInformation
                {
                    QuestionClass = QuestionClass.WindowQuestion, Question = oQuestion, QuestionGroup = oOptions, TargetWindows = oSet.Windows, UniqueIdentifier = System.Guid.NewGuid()
                });
            }
            QuestionInformation oGlass = oSection.SubQuestions[1];
            AnswerTag oSelected;
            bool bBlank = false;
            List<AnswerTag> lAnswers = BusinessLogicQandA.GetAnswersForQuestion(oGlass, out oSelected, ref bBlank, false, new NumericDisplayParameters(), oGroup, false, null).ToList();

            byte[] abSaved = RecordedChange.ApplyMultichoiceAnswer(new List<QuestionSectionInformation> { oSection }, oGlass, lAnswers, lAnswers[1]).GetBinarySerialization();
            RecordedChange oLoaded = RecordedChange.FinishAndNew();
            oLoaded.LoadBinarySerialization(abSaved);

            Assert.Equal(RecordedActions.ApplyMultichoiceAnswer, oLoaded.Action);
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
