using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.BusinessLogic.Resources;
using Strings = ZALDETIA.ParadigmPlus.BusinessLogic.Resources.Strings;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Collections.Concurrent;

using PointF = System.Drawing.PointF;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public class BusinessLogicNomenclature
    {
        private enum MappingRuleStates : byte
        {
            Impossible = 0,
            Possible = 1,
            Applied = 2,
        }

        private enum MappingRuleResults
        {
            OtherFailure,
            Cancelled,
            Success,
            AvoidableLimitation,
            UnavoidableLimitation,
        }

        #region Create Nomenclature PK Test Data methods

        private static int[] m_aRandomizedBrandIDs = null;

        /// <summary>
        /// Creates a result for a nomenclature PK test, which holds nomenclature Q&A matches against versions
        /// </summary>
        /// <param name="allDataAccess">Multi Brand access data access</param>
        /// <param name="configAppObject"></param>
        /// <param name="windowGroup"></param>
        /// <returns></returns>
        public static NomenclaturePKTestResultData CreateNomenclaturePKTestData(MultiBrandDataAccess allDataAccess, ConfiguratorAppObject configAppObject, AWindowGroup windowGroup)
        {
            NomenclaturePKTestResultData resultData;
            Dictionary<string, string[]> dctMatchedList;

            // There is no nomenclature brand, or it is a sunroom configurator: an empty result is
            // returned without matching.
            if (allDataAccess.NomenclatureBrand == null || allDataAccess.NomenclatureBrand.InSunRoomConfigurator)
            {
                resultData = new NomenclaturePKTestResultData();
                return (resultData);
            }
            resultData = new NomenclaturePKTestResultData();
            AddFormBusinessLogic addFormLogic = new AddFormBusinessLogic(allDataAccess, configAppObject, true);
            GetEachNomenclatureVersionMapping(windowGroup, allDataAccess.NomenclatureBrand, addFormLogic, out dctMatchedList);

            if (dctMatchedList.Count > 0)
            {
                foreach (KeyValuePair<string, string[]> varKeyValue in dctMatchedList)
                {
                    resultData.Questions.Add(varKeyValue.Value[0]);
                    resultData.NomenclatureAnswers.Add(varKeyValue.Value[1]);
                    resultData.NomenclatureAnswerVersion.Add(varKeyValue.Value[2]);
                }
            }
            return (resultData);

        }

        /// <summary>
        /// Returns a collection of distinct nomenclature versions associated with window group and matched questions for those versions
        /// </summary>
        /// <param name="brandWG">Window group that needs to be tested against</param>
        /// <param name="nomenclatureDataAccess">Nomenclature data access</param>
        /// <param name="addFormLogic">Add form logic</param>
        /// <param name="dctQAMatchList">List of distinct Q&A, key will contain dimension name hashcode or question+answer hash code. 
        /// Value will be question name and answer Value (dimension)</param>
        private static void GetEachNomenclatureVersionMapping(AWindowGroup brandWG, IAppDataAccess nomenclatureDataAccess, AddFormBusinessLogic addFormLogic, out Dictionary<string, string[]> dctQAMatchList)
        {
            dctQAMatchList = new Dictionary<string, string[]>();
            // An unconfigured unit returns an empty map, and callers then report no matches.
            if (brandWG.WindowSets.Count == 0 || brandWG.WindowSets[0].Windows.Count == 0)
            {//Not needed to match as nothing configured
                return;
            }

            IAppDataAccess brandDA = brandWG.DataAccess;
            List<string> brandNomenclatures = brandDA.GetNomenclatureBackendNamesForWindowSet(brandWG.WindowSets[0].WSID);
            if (brandNomenclatures.Count == 0)
            {//NO nomeclatures mapped for current config, no need to load checking against each version
                return;
            }

            List<NomenclatureVersion> effectiveVersions = GetNomenclatureVersionsForReverseMapping(nomenclatureDataAccess, brandNomenclatures, 0, null, false);
            foreach (NomenclatureVersion oV in effectiveVersions)
            {
                int versionID = brandDA.GetNomenclatureVersionID(oV);
                Dictionary<string, string[]> dctQAIndividual;
                if (versionID > 0)
                {
                    AWindowGroup newWG = AddFormBusinessLogic.GetNewWindowGroupFromExistingGroup(nomenclatureDataAccess, brandWG);
                    UpdateSpecificNomenclatureVersionWindowGroup(brandWG, newWG, addFormLogic, oV.WindowSetID, versionID, true, out dctQAIndividual, oV.Role, null);
                    foreach (string key in dctQAIndividual.Keys)
                    {
                        // Keys combine the backend name and version ID, so the same question under
                        // two versions stays separate. A repeated key would make Add throw.
                        dctQAMatchList.Add(key, new string[] { dctQAIndividual[key][0], dctQAIndividual[key][1], oV.VersionDisplayName });
                    }
                }
            }

        }

        /// <summary>
        /// Method to determine if the mapped answers are visible in a window group
        /// </summary>
        /// <param name="windowGroup">Window group to search within</param>
        /// <param name="rule"></param>
        /// <returns></returns>
        public static Boolean AreMappedAnswersAvailable(AWindowGroup windowGroup, NomenclatureMappingRule rule)
        {
            if (!rule.HasAnyMappedAnswers())
            {
                return (true);
            }
            // Every answer level must be available. A level with no mapped answers passes on its
            // own.
            return AreMappedWrappingAnswersAvailable(windowGroup.mullWindowGroups, rule) &&
                AreMappedWindowAnswersAvailable(windowGroup.WindowSets, rule) &&
                AreMappedLayoutAnswersAvailable(windowGroup.WindowSets, rule) &&
                AreMappedGrillePatternsAvailable(windowGroup.WindowSets, rule) &&
                AreMappedGrilleAppsAvailable(windowGroup.WindowSets, rule);
        }

        /// <summary>
        /// Method to determine if the mapped wrapping answers are visible in a wrapping dll
        /// </summary>
        /// <param name="windowGroup">Window group to search within</param>
        /// <param name="rule">The rule</param>
        /// <returns></returns>
        private static Boolean AreMappedWrappingAnswersAvailable(MullWindowGroupList mullwindowgroups, NomenclatureMappingRule rule)
        {
            Boolean result = true;

            if (rule.WrappingAnswers != null)
            {
                // One wrapping showing every wrapping answer is enough. An empty wrapping list
                // leaves the result true.
                foreach (AMullWindowGroup mullWindowGroup in mullwindowgroups)
                {
                    result = true;
                    foreach (QAPair qa in rule.WrappingAnswers)
                    {
                        if (!qa.IsVisibleInList(mullWindowGroup.WrappingDLL.QuestionGroups))
                        {
                            result = false;
                            break;
                        }
                    }
                    if (result)
                    {
                        break;
                    }
                }
            }

            return (result);
        }

        /// <summary>
        /// Method to determine if the mapped window answers are visible in a window group
        /// </summary>
        /// <param name="windowGroup">Window group to search within</param>
        /// <param name="rule">The rule</param>
        /// <returns></returns>
        private static Boolean AreMappedWindowAnswersAvailable(WindowSetList windowsets, NomenclatureMappingRule rule)
        {
            Boolean result = true;

            if (rule.WindowAnswers != null)
            {
                foreach (AWindowset windowset in windowsets)
                {
                    // One window showing every window answer is enough, so the first such window
                    // returns true and a later window set cannot reset the result.
                    foreach (AWindow window in windowset.Windows)
                    {
                        result = true;
                        foreach (QAPair qa in rule.WindowAnswers)
                        {
                            if (!IsAnswerAvailable(window, qa))
                            {
                                result = false;
                                break;
                            }
                        }
                        if (result)
                        {
                            return (true);
                        }
                    }
                }
            }
            return (result);
        }

        /// <summary>
        /// Method to determine if the mapped layout answers are visible in a window group
        /// </summary>
        /// <param name="windowGroup">Window group to search within</param>
        /// <param name="rule">The rule</param>
        /// <returns></returns>
        private static Boolean AreMappedLayoutAnswersAvailable(WindowSetList windowsets, NomenclatureMappingRule rule)
        {
            if (!rule.HasMappedAnswers(QAPairQuestionLevel.Layout))
            {
                return (true);
            }

            foreach (AWindowset windowset in windowsets)
            {
                Boolean result = true;
                foreach (QAPair qa in rule.LayoutAnswers)
                {
                    if (!qa.IsVisibleInList(windowset.LayoutQuestions))
                    {
                        result = false;
                        break;
                    }
                }
                if (result)
                {
                    return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// Method to determine if the mapped grille pattern answer is visible in a window group
        /// </summary>
        /// <param name="windowGroup">Window group to search within</param>
        /// <param name="rule">The rule</param>
        /// <returns></returns>
        private static Boolean AreMappedGrillePatternsAvailable(WindowSetList windowsets, NomenclatureMappingRule rule)
        {
            if (!rule.HasMappedAnswers(QAPairQuestionLevel.Grilles))
            {
                return (true);
            }

            foreach (AWindowset windowset in windowsets)
            {
                foreach (AWindow window in windowset.Windows)
                {
                    if (window.AllGrillePatterns.FindByGPI(rule.GrillePatternAnswer) != null)
                    {
                        return (true);
                    }
                }
            }

            return (false);
        }

        /// <summary>
        /// Method to determine if the mapped grille app answer is visible in a window group
        /// </summary>
        /// <param name="windowGroup">Window group to search within</param>
        /// <param name="rule">The rule</param>
        /// <returns></returns>
        private static Boolean AreMappedGrilleAppsAvailable(WindowSetList windowsets, NomenclatureMappingRule rule)
        {
            if (!rule.HasMappedAnswers(QAPairQuestionLevel.GrilleTypes))
            {
                return (true);
            }

            foreach (AWindowset windowset in windowsets)
            {
                foreach (AWindow window in windowset.Windows)
                {
                    AGrilleApp grilleapp = window.AllGrilleApps.FindByGAI(rule.GrilleAppAnswer);
                    if (grilleapp != null && grilleapp.Visible)
                    {
                        return (true);
                    }
                }
            }

            return (false);
        }

        /// <summary>
        /// Method determine if the given answer can be found in the given window or any of its subunits
        /// </summary>
        /// <param name="window">The window</param>
        /// <param name="answer">The answer</param>
        /// <returns></returns>
        private static Boolean IsAnswerAvailable(AWindow window, QAPair answer)
        {
            if (answer.IsVisibleInList(window.QuestionGroups))
            {
                return (true);
            }

            // Subunits are searched depth first, and the first visible match returns.
            foreach (AWindow subWindow in window.SubUnits)
            {
                if (IsAnswerAvailable(subWindow, answer))
                {
                    return (true);
                }
            }

            return (false);
        }

        #endregion

        #region Search methods

        /// <summary>
        /// Get all nomenclature versions that are effective as of the current date, can map answers, and do
        /// not use a window set that restrict matches are being applied
        /// </summary>
        /// <param name="nomenclatureDA">Data access of nomenclature brand (to get effective versions, along with filtered window sets if applicable)</param>
        /// <param name="brandNomenclatures">Nomenclatures that each version must point to (determined from current brand).</param>
        /// <param name="nomenclatureID">If > 0, filter to only version associated to this nomenclature.</param>
        /// <param name="role">If set, filter to only versions with the given role.</param>
        /// <param name="applyProductFiltering">If true, apply product filtering rules (remove versions associated with product-filtered window sets and
        /// versions associated with window sets that have no images in the current library.</param>
        /// <returns>Nomenclature versions that are effective as of the current date and should be used for matching answers between brand and nomenclature.</returns>
        internal static NomenclatureVersionList GetNomenclatureVersionsForReverseMapping(IAppDataAccess nomenclatureDA, List<string> brandNomenclatures,
            int nomenclatureID, NomenclatureRoles? role, bool applyProductFiltering)
        {
            var oMatchingVersions = new NomenclatureVersionList();

            HashSet<int> filteredWindowSetIDs = null;
            foreach (var oEffectiveVersion in nomenclatureDA.GetEffectiveNomenclatureVersions())
            {
                if (role.HasValue && (oEffectiveVersion.Role != role.Value)) continue;
                if (nomenclatureID > 0 && oEffectiveVersion.NomenclatureID != nomenclatureID) continue;
                // Versions without a window set cannot be built into a unit, so they are skipped.
                if (oEffectiveVersion.WindowSetID <= 0) continue;
                if (!brandNomenclatures.Contains(oEffectiveVersion.NomenclatureBackendName)) continue;

                if (applyProductFiltering)
                {
                    // The filtered window set IDs are loaded lazily, only once and only when
                    // filtering is requested.
                    if (filteredWindowSetIDs == null) filteredWindowSetIDs = nomenclatureDA.GetFilteredWindowSetIDs();
                    if (filteredWindowSetIDs.Contains(oEffectiveVersion.WindowSetID)) continue;
                }

                oMatchingVersions.Add(oEffectiveVersion);
            }

            //Check to make sure a window set image exists for the window set
            if (applyProductFiltering && oMatchingVersions.Count > 0)
            {
                WindowSetImagesList oWindowSetImagesList = new WindowSetImagesList();
                foreach (var oVersion in oMatchingVersions)
                {
                    if (!oWindowSetImagesList.Exists(x => x.WindowSetID == oVersion.WindowSetID))
                    {
                        oWindowSetImagesList.Add(new WindowSetImages() { WindowSetID = oVersion.WindowSetID, Name = oVersion.WindowSetDisplayName });
                    }
                }
                WindowSetImagesList oWindowSetImagesListToRemove = ((AVSALibrary)nomenclatureDA.GetLibrary()).ModifyWindowSetImagesList(oWindowSetImagesList, -1);

                // A null result from the library is read as keeping every candidate window set.
                if (oWindowSetImagesListToRemove == null) oWindowSetImagesListToRemove = oWindowSetImagesList;//If null then consider all windowset selected to cleanup

                // Removal goes backwards so that RemoveAt does not shift indexes that are still to
                // be checked.
                for (int iVersionIdx = oMatchingVersions.Count - 1; iVersionIdx >= 0; iVersionIdx--)
                {
                    if (!oWindowSetImagesListToRemove.Exists(x => x.WindowSetID == oMatchingVersions[iVersionIdx].WindowSetID))
                    {//Remove this window set as image doesn't exists
                        oMatchingVersions.RemoveAt(iVersionIdx);
                    }
                }
            }

            return (oMatchingVersions);
        }

        #endregion

        #region Perform Reverse mapping methods

        internal static void GetNomenclatureVersionAndWSIDForReverseMapping(AWindowGroup brandWG, AWindowGroup nomenclatureWG, int nomenclatureID, NomenclatureRoles role, out int versionID, out int windowSetID)
        {
            windowSetID = 0;
            versionID = 0;

            if (brandWG.WindowSets.Count == 0 || brandWG.WindowSets[0].Windows.Count == 0)
            {//Not needed to match as nothing configured
                return;
            }

            IAppDataAccess brandDA = brandWG.DataAccess;

            IAppDataAccess nomenclatureDA = nomenclatureWG.DataAccess;

            NomenclatureVersion oMatchingVersion = null;

            // First, check if the current version available in the unit is matching nomenclature answers, meaning if same unit version is current then we need not to alter nomenclature answers
            NomenclatureVersion currentUnitVersion = null;
            // The unit's current version is used only to move it to the front of the candidate
            // list. This keeps an already valid version ahead of others whose window sets may be
            // filtered.
            if (nomenclatureWG.WindowSets.Count > 0 && nomenclatureWG.WindowSets[0] != null)
            {
                currentUnitVersion = nomenclatureDA.GetEffectiveNomenclatureVersion(nomenclatureWG.WindowSets[0].WSID);
            }

            List<string> brandNomenclatures = brandDA.GetNomenclatureBackendNamesForWindowSet(brandWG.WindowSets[0].WSID);
            if (brandNomenclatures.Count != 0)
            {
                NomenclatureVersionList effectiveVersions = GetNomenclatureVersionsForReverseMapping(nomenclatureDA, brandNomenclatures, nomenclatureID, role, true);

                //Move the current version to top if it's available instead of looping through in any random order
                //This makes the current version to be checked first, which can avoid any filtered window sets screens for being selected if they meet rule
                if (currentUnitVersion != null && brandNomenclatures.Contains(currentUnitVersion.NomenclatureBackendName) && effectiveVersions.Count > 1)
                {
                    int iCurrentVersionIndex = effectiveVersions.FindIndex(x => x.NomenclatureBackendName == currentUnitVersion.NomenclatureBackendName);
                    if (iCurrentVersionIndex > 0)
                    {
                        NomenclatureVersion oVersion = effectiveVersions[iCurrentVersionIndex];
                        effectiveVersions.RemoveAt(iCurrentVersionIndex);
                        effectiveVersions.Insert(0, oVersion);
                    }
                }

                if (effectiveVersions.Count > 0)
                {
                    foreach (NomenclatureVersion oV in effectiveVersions)
                    {
                        versionID = brandDA.GetNomenclatureVersionID(oV);
                        // The first version whose mapping includes the brand's first window set
                        // wins, so the order of the list decides ties.
                        if (versionID > 0 && brandDA.DoesNomenclatureVersionsToWindowSetsContainWSID(versionID, brandWG.WindowSets[0].WSID))
                        {
                            oMatchingVersion = oV;
                            break;
                        }
                    }
                }
            }

            if (oMatchingVersion == null)
            {
                versionID = 0;
                return;
            }
            windowSetID = oMatchingVersion.WindowSetID;
        }

        /// <summary>
        /// Matches current config nomenclature answers with that of nomenclature version that the current config maps to
        /// </summary>
        /// <param name="brandWG">The current config window group (Used for mapping purpose to find matching nomenclatures)</param>
        /// <param name="nomenclatureWG">Nomenclature window group that needs to be updated</param>
        /// <param name="AFBL">Add form business logic</param>
        /// <param name="nomenclatureID">If > 0, filter to only version associated to this nomenclature.</param>
        /// <param name="role">If set, filter to only versions with the given role.</param>
        /// <param name="windowsetIndex">Index within brandWG of windowset to match against.  Also updates only that windowset within nomenclatureWG.</param>
        /// <returns>True if data changed, false if not.</returns>
        public static Boolean UpdateNomenclatureAnswers(AWindowGroup brandWG, AWindowGroup nomenclatureWG, AddFormBusinessLogic addFormLogic, int nomenclatureID, NomenclatureRoles role, int? windowsetIndex)
        {
            int iVersionID;
            int iWindowSetID;
            GetNomenclatureVersionAndWSIDForReverseMapping(brandWG, nomenclatureWG, nomenclatureID, role, out iVersionID, out iWindowSetID);
            // With no usable version, an existing nomenclature unit is cleared and reported as
            // changed. An empty unit reports no change.
            if (iWindowSetID <= 0 || iVersionID <= 0)
            {//Something went wrong during versioning or mapping or for that windowset.
                if (nomenclatureWG.WindowSets.Count == 0)
                {
                    return (false);
                }
                else
                {
                    nomenclatureWG.ClearAllData();
                    return (true);
                }
            }
            else
            {//Update the nomenclature window group
                Dictionary<string, string[]> dctAnswersTemp;
                return UpdateSpecificNomenclatureVersionWindowGroup(brandWG, nomenclatureWG, addFormLogic, iWindowSetID, iVersionID, false, out dctAnswersTemp, role, windowsetIndex);
            }
        }

        /// <summary>
        /// Return the list of nomenclature answers that matter for a given window group: those that enable matching rules
        /// in some windowset.
        /// </summary>
        /// <param name="nomenclatureWG">Nomenclature window group.</param>
        /// <param name="role">Role to retrieve answers for.</param>
        /// <returns></returns>
        public static QAPairList GetNomenclatureAnswers(AWindowGroup nomenclatureWG, NomenclatureRoles role, NomenclatureQuestionClass inclusionNomenclatureQuestionClass)
        {
            var oReturn = new QAPairList();
            foreach (var oQnA in GetNomenclatureAnswersQnA(nomenclatureWG, role, inclusionNomenclatureQuestionClass))
            {
                oReturn.Add(CreateQAPairFromQuestion(oQnA.Item1, oQnA.Item2));
            }

            return (oReturn);
        }

        /// <summary>
        /// Return the list of nomenclature Q&A pairs that matter for a given window group: those that enable matching rules
        /// in some windowset.
        /// </summary>
        /// <param name="nomenclatureWG">Nomenclature window group.</param>
        /// <param name="role">Role to retrieve answers for.</param>
        /// <returns></returns>
        private static IEnumerable<Tuple<QuestionGroup, Question>> GetNomenclatureAnswersQnA(AWindowGroup nomenclatureWG, NomenclatureRoles role, NomenclatureQuestionClass inclusionNomenclatureQuestionClass)
        {
            if (nomenclatureWG != null)
            {
                var oMatchingQuestions = GetFilteredNomenclatureAnswerQuestions(nomenclatureWG, role, NomenclatureQuestionSearchTypes.AnsweredMultiChoice, inclusionNomenclatureQuestionClass, true);
                foreach (var oQnA in oMatchingQuestions)
                {
                    yield return oQnA;
                }
            }
        }

        /// <summary>
        /// Create a new QAPair instance from the given QuestionGroup and Question.
        /// </summary>
        /// <param name="oQG">Question group.</param>
        /// <param name="oQ">Question.</param>
        /// <returns></returns>
        public static QAPair CreateQAPairFromQuestion(QuestionGroup oQG, Question oQ)
        {
            return (new QAPair(oQ.QuestionID, oQ.CurrentAnswer.ID)
            {
                GroupID = oQG.ID,
                GroupBackendName = oQG.BackendName,
                GroupOrder = oQG.GroupOrder,
                QuestionOrder = oQ.QuestionOrder,
                QuestionBackendName = oQ.BackendName,
                AnswerBackendName = oQ.CurrentAnswer.BackendName,
            });
        }

        /// <summary>
        /// Return the list of nomenclature questions that matter for a given window group: those that enable matching rules
        /// in some windowset.
        /// </summary>
        /// <param name="nomenclatureWG">Nomenclature window group.</param>
        /// <param name="role">Role to retrieve answers for.</param>
        /// <param name="searchType">Whether to return the currently answered question or all questions satisfying the other criteria.</param>
        /// <param name="satisfyAny">Whether to return any question satisfying any of the criteria or all questions satisfying all of the criteria.</param>
        /// <returns></returns>
        public static List<Tuple<QuestionGroup, Question>> GetFilteredNomenclatureAnswerQuestions(AWindowGroup nomenclatureWG, NomenclatureRoles role, NomenclatureQuestionSearchTypes searchType, NomenclatureQuestionClass inclusionNomenclatureQuestionClass, Boolean satisfyAny)
        {
            IEnumerable<Tuple<QuestionGroup, Question>> oEnumerableQnA = EnumeratePossibleNomenclatureAnswerQuestions(nomenclatureWG, searchType);

            var oClassifyParams = new ClassifyNomenclatureQuestionsParams(nomenclatureWG, role, inclusionNomenclatureQuestionClass, oEnumerableQnA, satisfyAny);
            nomenclatureWG.LibraryObject.ClassifyNomenclatureQuestions(oClassifyParams);
            return (oClassifyParams.MatchingQuestions);
        }

        /// <summary>
        /// Used a generator method to return an enumeration of filtered questions, to avoid unnecessary multiple iterations.
        /// </summary>
        /// <param name="windowSet"></param>
        /// <param name="searchType"></param>
        /// <returns></returns>
        private static IEnumerable<Tuple<QuestionGroup, Question>> EnumeratePossibleNomenclatureAnswerQuestions(AWindowGroup nomenclatureWG, NomenclatureQuestionSearchTypes searchType)
        {
            if (nomenclatureWG.WindowSets.Count > 0 && nomenclatureWG.WindowSets[0].Windows.Count > 0)
            {
                foreach (QuestionGroup oQG in nomenclatureWG.WindowSets[0].Windows[0].QuestionGroups)
                {
                    foreach (Question oQ in oQG.Questions)
                    {
                        if (!oQ.Visible) continue;
                        Boolean matchesCriteria = false;
                        if (searchType == NomenclatureQuestionSearchTypes.AnsweredMultiChoice)
                        {
                            matchesCriteria = oQ.IsMultiChoice() && !oQ.IsNotAnswered() && oQ.CurrentAnswer != null;
                        }
                        else if (searchType == NomenclatureQuestionSearchTypes.AllMultiChoice)
                        {
                            matchesCriteria = oQ.IsMultiChoice();
                        }
                        if (matchesCriteria)
                        {
                            yield return new Tuple<QuestionGroup, Question>(oQG, oQ);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used to check whether the answer of layout type question is updated based on the lines nomenclature matches
        /// </summary>
        /// <param name="ConfiguredUnit">Configured line, which will have the nomenclature match eventually</param>
        /// <param name="AssessmentUnit">Assessment that created this line</param>
        /// <returns>true/false based on layout question mismatch</returns>
        public static Boolean HasLayoutQuestionMismatches(AWindowGroup ConfiguredUnit, AWindowGroup AssessmentUnit)
        {
            // A mismatch is reported only when some answer had rules that required layout
            // questions and none of them matched the configured layouts.
            Boolean bMismatchExists = false;

            QAPairList oNomenAnswers = new QAPairList();
            foreach (var oQnA in GetNomenclatureAnswersQnA(AssessmentUnit, NomenclatureRoles.Applied, NomenclatureQuestionClass.Applied))
            {
                oNomenAnswers.Add(CreateQAPairFromQuestion(oQnA.Item1, oQnA.Item2));
            }

            // Get mapping rules for the specific nomenclature answers
            Dictionary<QAPair, NomenclatureMappingRuleList> oSelectedAnswersToRules = GetSelectedAnswersToMappingRules(AssessmentUnit,
                ConfiguredUnit.DataAccess, oNomenAnswers, NomenclatureRoles.Applied, NomenclatureQuestionClass.Applied);

            if (oSelectedAnswersToRules != null)
            {
                WindowList oWindowsAndSubunits = null;
                foreach (KeyValuePair<QAPair, NomenclatureMappingRuleList> oKeyValuePair in oSelectedAnswersToRules)
                {
                    NomenclatureMappingRuleList oRuleList = oKeyValuePair.Value;

                    Boolean bFoundRuleWithLayoutQuestions = false;
                    Boolean bMismatchingLayoutQuestions = false;
                    Boolean bMatchingLayoutQuestions = false;
                    foreach (AWindowset ws in ConfiguredUnit.WindowSets)
                    {
                        NomenclatureMappingRuleList oFilteredRules = oRuleList.GetRulesForWindowSet(ws.WSID, ws.SeriesID);

                        //From here on change to filter out rules that don't exist on this unit.
                        EliminateRulesUsingNonexistentWindowQuestion(ws, oFilteredRules, ref oWindowsAndSubunits);

                        if (oFilteredRules.Count > 0)
                        {
                            //Check to match if the rule matches for a answer with out Layout Qs.
                            //i.e rule with Opening1-Divided Lite1-No Divided Lite2-No Divided Lite3, and desired answer is Opening1
                            foreach (NomenclatureMappingRule oRule in oFilteredRules)
                            {
                                // A rule without layout answers satisfies the answer whatever the
                                // layout, so layout is not checked.
                                if (!oRule.HasMappedAnswers(QAPairQuestionLevel.Layout))
                                {
                                    bMatchingLayoutQuestions = true;
                                    break;
                                }
                            }

                            if (!bMatchingLayoutQuestions)
                            {
                                //Check to see if the rule matches the window-set that has the desired answer available
                                bFoundRuleWithLayoutQuestions = true;
                                foreach (NomenclatureMappingRule oRule in oFilteredRules)
                                {
                                    if (oRule.MatchesLayoutQuestions(ws))
                                    {
                                        bMatchingLayoutQuestions = true;
                                        break;
                                    }
                                }
                            }

                            if (bMatchingLayoutQuestions || bMatchingLayoutQuestions)
                            {
                                break;
                            }
                        }
                    }
                    //Still we couldn't find any rule that might satisfy the answer even without Layout Question match.
                    if (bFoundRuleWithLayoutQuestions && !bMatchingLayoutQuestions && !bMismatchingLayoutQuestions)
                    {
                        bMismatchExists = true;
                        break;
                    }
                }
            }

            return bMismatchExists;
        }

        /// <summary>
        /// Determines the mismatched questions and dimensions between the assessment and the unit configured for it.
        /// </summary>
        /// <param name="configuredUnit">Unit configured for the assessment.</param>
        /// <param name="assessment">The assessment used to configure the unit.</param>
        /// <returns>An AssessmentMismatchQuestionList with all mismatches.</returns>
        public static AssessmentMismatchQuestionList DetermineAssessmentQAndAMismatches(AWindowGroup configuredUnit, AWindowGroup assessment, int? windowsetIndex)
        {
            var theseReturn = new AssessmentMismatchQuestionList();

            List<Tuple<QuestionGroup, Question>> oMismatchedQuestions;
            List<Dimension> oMismatchedDimensions;
            AssessmentWindowSetMismatchType eWindowSetMismatchType;
            DetermineAssessmentQAndAMismatches(configuredUnit, assessment, out oMismatchedQuestions, out oMismatchedDimensions, out eWindowSetMismatchType, windowsetIndex);

            if (eWindowSetMismatchType != AssessmentWindowSetMismatchType.None)
            {
                theseReturn.Add(new AssessmentMismatchQuestion(AssessmentMismatchQuestion.AssessmentMismatchTypes.WindowSet, Guid.Empty, null));
            }

            foreach (var oMissedQnA in oMismatchedQuestions)
            {
                theseReturn.Add(new AssessmentMismatchQuestion(AssessmentMismatchQuestion.AssessmentMismatchTypes.Question, oMissedQnA.Item2.QuestionID, oMissedQnA.Item2.BackendName));
            }

            foreach (var oMissedDimension in oMismatchedDimensions)
            {
                theseReturn.Add(new AssessmentMismatchQuestion(AssessmentMismatchQuestion.AssessmentMismatchTypes.Dimension, oMissedDimension.DimensionID, oMissedDimension.BackendName));
            }

            if (theseReturn.Count == 0)
                theseReturn = null;

            return theseReturn;
        }

        /// <summary>
        /// Determines the mismatched questions and dimensions between the assessment and the unit configured for it.
        /// </summary>
        /// <param name="ConfiguredUnit">Unit configured for the assessment.</param>
        /// <param name="Assessment">The assessment used to configure the unit.</param>
        /// <param name="MismatchedQuestions">Returns the list of ArchitecturalInfo storing the QuestionGroup and Question for every mismatched question.</param>
        /// <param name="MismatchedDimensions">Returns the list of Dimensions for all mismatched dimensions.</param>
        public static void DetermineAssessmentQAndAMismatches(AWindowGroup ConfiguredUnit, AWindowGroup AssessmentUnit,
            out List<Tuple<QuestionGroup, Question>> MismatchedQuestions, out List<Dimension> MismatchedDimensions,
            out AssessmentWindowSetMismatchType WindowSetMismatchType, int? windowsetIndex)
        {
            // This is rather hackish.  We could store the W/S mismatch and dimension checks off in a function of their own but for now
            // we transition to clones of the database access class.
            MismatchedDimensions = new List<Dimension>();
            MismatchedQuestions = new List<Tuple<QuestionGroup, Question>>();

            //Updated configured unit with that of updated nomenclature answers (Specific window set based only) from assessment
            IAppDataAccess oClonedDataAccess = (IAppDataAccess)AssessmentUnit.DataAccess.Clone();
            AWindowGroup oClonedWG = AssessmentUnit.Clone(0, oClonedDataAccess);
            List<IAppDataAccess> oLstDa = new List<IAppDataAccess>(2);
            oLstDa.Add(oClonedDataAccess);
            // The configured brand's data access is added only when it is a different brand, so
            // the clone is not registered twice.
            if (oClonedDataAccess.CurrentBrandID != ConfiguredUnit.DataAccess.CurrentBrandID)
            {
                oLstDa.Add(ConfiguredUnit.DataAccess);
            }
            AddFormBusinessLogic AFBL = new AddFormBusinessLogic(new MultiBrandDataAccess(oLstDa), null, true);

            UpdateNomenclatureAnswers(ConfiguredUnit, oClonedWG, AFBL, 0, NomenclatureRoles.Applied, windowsetIndex);

            if (oClonedWG.WindowSets.Count == 0)
            {
                WindowSetMismatchType = AssessmentWindowSetMismatchType.NoWindowSet;
                return;
            }
            // The remapped clone landing on a different window set than the assessment means the
            // configured unit does not map back to the same product.
            if (oClonedWG.WindowSets[0].WSID != AssessmentUnit.WindowSets[0].WSID)
            {
                WindowSetMismatchType = AssessmentWindowSetMismatchType.DifferentWindowSet;
                return;
            }
            WindowSetMismatchType = AssessmentWindowSetMismatchType.None;
            AWindowset assessmentUnitWindowSet = AssessmentUnit.WindowSets[0];
            AWindowset migratedAssessmentUnitWindowSet = oClonedWG.WindowSets[0];

            AWindow assessmentUnitWindow = assessmentUnitWindowSet.Windows[0];
            AWindow migratedAssessmentUnitWindow = migratedAssessmentUnitWindowSet.Windows[0];

            //Once ConfiguredUnit is already matched with nomenclature its simple find the nomenclature answers that exists in Migrated assessment unit window set and those whether they miss this nomenclature answer.
            List<Tuple<QuestionGroup, Question>> nomenclatureQNAList = GetFilteredNomenclatureAnswerQuestions(AssessmentUnit, NomenclatureRoles.Applied,
                NomenclatureQuestionSearchTypes.AnsweredMultiChoice, NomenclatureQuestionClass.NotIdentified, false);

            HashSet<Question> hsNomenclatureQuestions = new HashSet<Question>();
            foreach (var kvp in nomenclatureQNAList)
            {
                hsNomenclatureQuestions.Add(kvp.Item2);
            }

            foreach (QuestionGroup oQuestionGroup in assessmentUnitWindow.QuestionGroups)
            {
                foreach (Question assessmentQuestion in oQuestionGroup.Questions)
                {
                    if (!assessmentQuestion.Visible || assessmentQuestion.Locked || !assessmentQuestion.IsMultiChoice() || assessmentQuestion.IsNotAnswered() || !hsNomenclatureQuestions.Contains(assessmentQuestion)) continue;
                    // The indexer lookups rely on the clone sharing the assessment's window set,
                    // which the WSID check above ensures.
                    Question matchingConfiguredUnitQuestion = migratedAssessmentUnitWindow.QuestionGroups[oQuestionGroup.BackendName].Questions[assessmentQuestion.BackendName];
                    if (!matchingConfiguredUnitQuestion.Visible || matchingConfiguredUnitQuestion.Locked || matchingConfiguredUnitQuestion.IsNotAnswered() || !String.Equals(matchingConfiguredUnitQuestion.CurrentAnswerBackendName, assessmentQuestion.CurrentAnswerBackendName))
                    {
                        MismatchedQuestions.Add(new Tuple<QuestionGroup, Question>(oQuestionGroup, assessmentQuestion));
                    }
                }
            }
            //Once ConfiguredUnit is already matched with nomenclature its simple find the nomenclature dimensions that exists in Migrated assessment unit window set and those whether they miss this nomenclature dimension.
            foreach (Dimension dimension in assessmentUnitWindowSet.Dimensions)
            {
                if (dimension.Visible == true && dimension.Locked == false && dimension.IsNotAnswered(true) == false)
                {
                    Dimension matchingDimension = migratedAssessmentUnitWindowSet.Dimensions[dimension.BackendName];
                    bool dimsAreEqual;
                    if (matchingDimension.Visible == false || matchingDimension.Locked == true || matchingDimension.IsNotAnswered(true) == true)
                    {
                        dimsAreEqual = false;
                    }
                    else if (matchingDimension.IsMultiChoice())
                    {
                        dimsAreEqual = String.Equals(matchingDimension.CurrentAnswerBackendName, dimension.CurrentAnswerBackendName);
                    }
                    else if ((matchingDimension.QuestionType == QuestionTypes.BetterBest) || (matchingDimension.QuestionType == QuestionTypes.Standard))
                    {
                        // Numeric dimensions are compared exactly here, unlike the tolerance used
                        // when the answers are updated.
                        dimsAreEqual = (matchingDimension.Value == dimension.Value);
                    }
                    else
                    {
                        dimsAreEqual = false;
                    }
                    if (dimsAreEqual == false)
                    {
                        MismatchedDimensions.Add(dimension);
                    }
                }
            }
        }

        internal static void EliminateRulesUsingNonexistentWindowQuestion(AWindowset oWS, NomenclatureMappingRuleList oFilteredRules, ref WindowList oWindowsAndSubunits)
        {
            for (int rule = oFilteredRules.Count - 1; rule >= 0; rule--)
            {
                NomenclatureMappingRule oRule = oFilteredRules[rule];

                //Only rules that are not restricted to specific window sets are checked for existence on the unit.
                if (oRule.WindowSetIDs == null || oRule.WindowSetIDs.Count == 0)
                {
                    if (!oRule.ExistsOnUnit(oWS, ref oWindowsAndSubunits))
                        oFilteredRules.RemoveAt(rule);
                }
            }
        }

        /// <summary>
        /// Used to match nomenclature answers of the assessment with that of configured unit for the same assessment.
        /// The matching is done through a brute force instead of calling applynomenclature logic, performance improvement
        /// </summary>
        /// <param name="ConfiguredUnit"></param>
        /// <param name="Assessment"></param>
        /// <param name="sections">sections to flag matching configuration questions for.</param>
        public static void FlagMatchesAssessment(AWindowGroup configuration, AWindowGroup assessment, List<QuestionSectionInformation> sections)
        {
            //Get all nomenclature answers for the given assessment to which the assessment maps.  Get all mapping rules for the given assessment for the given answers.
            QAPairList answers = GetNomenclatureAnswers(assessment, NomenclatureRoles.Applied, NomenclatureQuestionClass.Applied);

            Dictionary<QAPair, NomenclatureMappingRuleList> mapping = GetSelectedAnswersToMappingRules(assessment, configuration.DataAccess,
                answers, NomenclatureRoles.Applied, NomenclatureQuestionClass.Applied);
            if (mapping == null) return;//Fails to get mapping rules

            //For each window set, build up a dictionary, interpretable as a map of Question GUIDs to a list of matched Answer GUIDs.
            var matchingWindowsetQAInstances = new Dictionary<int, Dictionary<Guid, List<Guid>>>();
            var matchingWindowsetGrilleTypeInstances = new Dictionary<int, List<int>>();
            var matchingWindowsetGrillePatternInstances = new Dictionary<int, List<int>>();
            foreach (AWindowset windowset in configuration.WindowSets)
            {
                // Window sets that share a WSID are merged into one entry.
                if (matchingWindowsetQAInstances.ContainsKey(windowset.WSID)) continue;
                Dictionary<Guid, List<Guid>> dict = new Dictionary<Guid, List<Guid>>();
                List<int> gtList = new List<int>();
                List<int> gpList = new List<int>();
                matchingWindowsetQAInstances.Add(windowset.WSID, dict);
                matchingWindowsetGrilleTypeInstances.Add(windowset.WSID, gtList);
                matchingWindowsetGrillePatternInstances.Add(windowset.WSID, gpList);
                QAPairList possibleQAMatches = new QAPairList();
                foreach (KeyValuePair<QAPair, NomenclatureMappingRuleList> kvp in mapping)
                {
                    foreach (NomenclatureMappingRule rule in kvp.Value.GetRulesForWindowSet(windowset.WSID, windowset.SeriesID))
                    {
                        if (rule.WindowAnswers != null) possibleQAMatches.AddRange(rule.WindowAnswers);
                        if (rule.WrappingAnswers != null) possibleQAMatches.AddRange(rule.WrappingAnswers);
                        if (rule.GrillePatternAnswer >= 0) gpList.Add(rule.GrillePatternAnswer);
                        if (rule.GrilleAppAnswer >= 0) gtList.Add(rule.GrilleAppAnswer);
                        // possibleQAMatches keeps growing across rules and answers, so pairs seen
                        // earlier are added again on later rules. Lists can hold duplicates, which
                        // Contains ignores.
                        foreach (QAPair qa in possibleQAMatches)
                        {
                            List<Guid> aList;
                            if (!dict.TryGetValue(qa.QuestionID, out aList))
                            {
                                aList = new List<Guid>();
                                dict.Add(qa.QuestionID, aList);
                            }
                            aList.Add(qa.AnswerID);
                        }
                    }
                }
            }

            //Go through questions in configuration, flag them as matching assesssment where applicable.
            //If there's more than one window set in the configuration, the match criteria depends on locality
            foreach (QuestionSectionInformation section in sections)
            {
                QuestionSectionType sectionType = section.SectionType;
                if (sectionType != QuestionSectionType.Wrapping && sectionType != QuestionSectionType.Window && sectionType != QuestionSectionType.WindowCustomText)
                    continue;
                foreach (QuestionInformation qi in section.EnumerateQuestions())
                {
                    Boolean commonGrillePattern = qi.QuestionClass == QuestionClass.CommonGrillePattern || qi.QuestionClass == QuestionClass.WindowGrillePattern;
                    Boolean commonGrilleType = qi.QuestionClass == QuestionClass.CommonGrilleType || qi.QuestionClass == QuestionClass.WindowGrilleType;
                    if (!commonGrillePattern && !commonGrilleType && qi.Question == null) continue;//Since this is stand alone question without representing any template there is no point of matching assessment at all
                    if (qi.EnteredViaTextBox) continue;//TextBox entered window dimension won't match otherwise it will cause nomenclature mismatch
                    HashSet<int> windowSetIDs = new HashSet<int>();
                    // With one window set every question belongs to it. Otherwise the set is taken
                    // from the target windows, the window set, or the wrapping, in that order.
                    if (matchingWindowsetQAInstances.Count == 1)
                    {
                        windowSetIDs.Add(matchingWindowsetQAInstances.Keys.First());
                    }
                    else if (qi.TargetWindows != null && qi.TargetWindows.Count > 0)
                    {
                        foreach (AWindow window in qi.TargetWindows)
                            if (window.ParentWindowset != null)
                                windowSetIDs.Add(window.ParentWindowset.WSID);
                    }
                    else if (qi.Windowset != null)
                    {
                        windowSetIDs.Add(qi.Windowset.WSID);
                    }
                    else if (qi.WrappingIndex != null && qi.WrappingIndex >= 0 && qi.WrappingIndex < configuration.mullWindowGroups.Count)
                    {
                        foreach (AWindowset ws in configuration.mullWindowGroups[qi.WrappingIndex.Value].WrappingDLL.WindowSets)
                            windowSetIDs.Add(ws.WSID);
                    }
                    if (windowSetIDs.Count == 0)//default to all window sets if we couldn't determine the specific ones we care about.
                    {
                        foreach (AWindowset ws in configuration.WindowSets)
                            windowSetIDs.Add(ws.WSID);
                    }
                    foreach (int wsid in windowSetIDs)
                    {
                        //For Grille questions, either set the match flag to true or to false, depending on whether the question we're in
                        //is for the supported grille pattern or the supported grille type.  We can't just set match flag to true for all Common questions
                        //because until rendering time, GUI against which section object is saved will not know the applicable grilles, so even 'common'
                        //questions won't be reliable.
                        if (commonGrillePattern)
                        {
                            List<int> patternList;
                            AGrillePattern pattern;
                            if (!matchingWindowsetGrillePatternInstances.TryGetValue(wsid, out patternList) || patternList.Count == 0
                                || qi.TargetWindows == null) continue;
                            pattern = BusinessLogicQandA.GetCurrentCommonGrillePattern(qi.TargetWindows);
                            if (pattern == null || !matchingWindowsetGrillePatternInstances[wsid].Contains(pattern.GPI)) continue;
                            qi.MatchesAssessment = true;
                            break;
                        }
                        else if (commonGrilleType)
                        {
                            List<int> grilleList;
                            AGrilleApp grille;
                            if (!matchingWindowsetGrilleTypeInstances.TryGetValue(wsid, out grilleList) || grilleList.Count == 0
                                || qi.TargetWindows == null) continue;
                            grille = BusinessLogicQandA.GetCurrentCommonGrilleApp(qi.TargetWindows);
                            if (grille == null || !matchingWindowsetGrilleTypeInstances[wsid].Contains(grille.GAI)) continue;
                            qi.MatchesAssessment = true;
                            break;
                        }
                        else//not a grille question:  go through the dictionary we made that contains all matching (questionGUID => answerGUID) pairs.
                        {
                            Dictionary<Guid, List<Guid>> qaInstances;
                            List<Guid> answerIDList;
                            if (qi.Question != null && matchingWindowsetQAInstances.TryGetValue(wsid, out qaInstances)
                                && qaInstances.TryGetValue(qi.Question.QuestionID, out answerIDList) && qi.Question.CurrentAnswer != null
                                && answerIDList.Contains(qi.Question.CurrentAnswer.ID))
                            {
                                qi.MatchesAssessment = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Given an assessment window group, and a QAPair, return true if the
        /// answer and question parameters of the QAPair exist as a product selection
        /// question. Brand neutrality not implemented.
        /// </summary>
        /// <param name="QuestionID"></param>
        /// <param name="AnswerID"></param>
        /// <param name="AssessmentWindowGroup"></param>
        public static Boolean AssessmentQuestionIsProductSelection(Question Question, AWindowGroup AssessmentWindowGroup)
        {
            Boolean isProductSelectionQuestion = false;
            if (AssessmentWindowGroup.DataAccess.IsNomenclatureBrand)
            {
                var nomenclatureAssessmentAnswers = GetFilteredNomenclatureAnswerQuestions(AssessmentWindowGroup, NomenclatureRoles.Applied, NomenclatureQuestionSearchTypes.AllMultiChoice, NomenclatureQuestionClass.Product, true);
                foreach (var qna in nomenclatureAssessmentAnswers)
                {
                    if (qna.Item2 == Question)
                    {
                        isProductSelectionQuestion = true;
                        break;
                    }
                }
            }
            return (isProductSelectionQuestion);
        }

        /// <summary>
        /// Given a nomenclature assessment window group, and a QAPair, return true if the
        /// answer and question parameters of the QAPair can be used to configure a unit when
        /// the Applied role is used. 
        /// </summary>
        /// <param name="QuestionID"></param>
        /// <param name="AnswerID"></param>
        /// <param name="AssessmentWindowGroup"></param>
        public static Boolean AssessmentQuestionIsApplied(Question Question, AWindowGroup AssessmentWindowGroup)
        {
            Boolean isProductSelectionQuestion = false;
            var nomenclatureAssessmentAnswers = GetFilteredNomenclatureAnswerQuestions(AssessmentWindowGroup, NomenclatureRoles.Applied,
                NomenclatureQuestionSearchTypes.AllMultiChoice, NomenclatureQuestionClass.Applied, true);
            foreach (var qna in nomenclatureAssessmentAnswers)
            {
                if (qna.Item2 == Question)
                {
                    isProductSelectionQuestion = true;
                    break;
                }
            }
            return (isProductSelectionQuestion);
        }

        /// <summary>
        /// Automatically perform a product selection based on the Assessment.
        /// </summary>
        public static AWindowGroup PerformAutoBuild(clsLineItemMaster StartingLine, AWindowGroup AssessmentWindowGroup, MultiBrandDataAccess AllDataAccess,
            Boolean ScreensRequired, NumericDisplayParameters NumericDisplayParameters, Boolean SpecialOrderUnitByDefault,
            ConfiguratorAppObject ConfiguratorAppObject)
        {
            if (!AssessmentWindowGroup.ParadigmPlusAppConfig.AutoBuildAssessmentConfiguration)
            {
                return (null);
            }

            // Any unanswered product selection default question cancels auto build, and the normal
            // unit is created instead.
            foreach (var qna in GetFilteredNomenclatureAnswerQuestions(AssessmentWindowGroup, NomenclatureRoles.Applied, NomenclatureQuestionSearchTypes.AllMultiChoice, NomenclatureQuestionClass.ProductSelectionDefault, false))
            {
                if (qna.Item2.IsNotAnswered())
                {
                    //If something wasn't answered in the assessment, don't auto build, just
                    //create the window group as normal.
                    return (null);
                }
            }

            //Check for a single nomenclature answer with a single restricted window-set filter to receive a hint. Use special care with grille types and patterns.
            int nomenclatureID = -1;
            int windowsetID = -1;
            Dictionary<int, HashSet<int>> restrictToWindowSets =
                ItemBusinessLogic.GetRestrictToWindowSetsPerNomenclature(AllDataAccess, AssessmentWindowGroup, false);
            // Auto build runs only when exactly one nomenclature is restricted to exactly one
            // window set. Otherwise nomenclatureID stays -1 and null is returned.
            if (restrictToWindowSets != null && restrictToWindowSets.Keys.Count == 1)
            {
                foreach (KeyValuePair<int, HashSet<int>> nomenVersions in restrictToWindowSets)
                {
                    if (nomenVersions.Value.Count == 1)
                    {
                        nomenclatureID = nomenVersions.Key;
                        foreach (int windowsetId in nomenVersions.Value)
                        {
                            windowsetID = windowsetId;
                            break;
                        }
                    }
                }
            }
            if (nomenclatureID < 0) return (null);

            //Initialize the application objects.
            IAppDataAccess oDataAccess = AllDataAccess.All[nomenclatureID];
            oDataAccess.LoadBrandConfigurationFile();
            AddFormBusinessLogic oAFBL = new AddFormBusinessLogic(AllDataAccess, ConfiguratorAppObject, true);
            BusinessLogicLayoutQuestions oBLLQ = new BusinessLogicLayoutQuestions(ConfiguratorAppObject, true);

            //Create the window group.
            AWindowGroup builtWindowGroup = null;
            AWindowGroup newWindowGroup = null;
            QuestionInformation theseQuestionInfo = new QuestionInformation()
            {
                QuestionClass = QuestionClass.WindowTreeNode,
                BrandID = nomenclatureID
            };
            AnswerTag theseAnswerTag = new AnswerTag()
            {
                ProductTreeImageKind = ProductTreeImageType.WindowSet,
                ProductTreeImage = new WindowSetImages()
                {
                    BrandID = nomenclatureID,
                    WindowSetID = windowsetID
                },
                IntID = windowsetID,
            };

            //Look up the data access for the new window group, and apply any line settings needed to it.
            newWindowGroup = Convertor.GetNewWindowGroup(StartingLine, oDataAccess, ScreensRequired, null, true);
            newWindowGroup.Context = AssessmentWindowGroup.Context;
            newWindowGroup.CopyLineItemInfoOnBrandChange(AssessmentWindowGroup);

            //Drop the window group in from the Assessment, callings the Product Selection logic.
            QuestionSectionInformation oTempSectionInfo = new QuestionSectionInformation();
            oTempSectionInfo.SubQuestions = new List<QuestionInformation>();
            SelectProductSelectionAnswerReturn oProductSelectionResult =
                ItemBusinessLogic.SelectProductSelectionAnswer(new SelectProductSelectionAnswerParams(oAFBL, AllDataAccess, false, newWindowGroup.ParadigmPlusAppConfig,
                CurrentConfiguratorState.ProductSelectionForNewLine, null, -1, theseQuestionInfo, false, oBLLQ, NumericDisplayParameters, false, oTempSectionInfo,
                null, false, theseAnswerTag, null, null, newWindowGroup.WebContext, newWindowGroup) { AssessmentWindowGroup = AssessmentWindowGroup }, AnsweredBy.NomenclatureMatch);
            // NewQuestionIndex of -1 means product selection finished without needing further
            // input. Only then is the window set added and built.
            if (oProductSelectionResult.NewQuestionIndex == -1)
            {
                //Following through with adding a window set and setting the price to 0 is important in this case because the window set isn't actually configured at this stage, it's really being
                //configured in SetupNomenclature().  So by setting the price to 0 now, we ensure that there is no risk of a stubborn price that is not set properly later.
                //Also, mark the subassembly priced window set visible if appropriate, same as in PerformMassWindowTypeChange().
                Boolean bDEC;
                oAFBL.RunLogicForWindowSetAdd(out bDEC, ref newWindowGroup, oProductSelectionResult.ProductSelectionWindowset, EUnitType.Custom, null, Guid.Empty, null);
                oAFBL.PerformMullValidation(newWindowGroup, oProductSelectionResult.ProductSelectionWindowset);

                //Handle load DEC and the whole circus.
                LimitationList oHardLimitations;
                int selectedLayoutWindowSetChoice = 0;
                int reverseMapDefaultsWindowsetHandling = 0;
                BusinessLogicDEC.BetweenInitialProductSelectionAndDEC(newWindowGroup, AssessmentWindowGroup, out oHardLimitations, SpecialOrderUnitByDefault, ref selectedLayoutWindowSetChoice, ref reverseMapDefaultsWindowsetHandling, NomenclatureRoles.Applied, null, null, false);

                // Start Ys are calculated here only when DrawMe will not update them.
                if (!newWindowGroup.DrawMeUpdatesStartYs)
                {
                    newWindowGroup.CalculateStartYs();
                }
                newWindowGroup.CalcMullWindowGroups(false);
                newWindowGroup.DrawMe();
                newWindowGroup.GrilleEngine.ApplyGrilles();
                newWindowGroup.LoadGrillesTruncations(false);
                newWindowGroup.CalcAllLimitations(false, false, false);
                builtWindowGroup = newWindowGroup;
            }
            return (builtWindowGroup);
        }

        public static void ChangeProductSelectionToNomenclature(QuestionSectionInformation section, AWindowGroup windowGroup,
            NumericDisplayParameters numericDisplayParameters, Dictionary<Guid, Dictionary<Guid, Guid>> windowSetDimensionCache, MultiBrandDataAccess AllDataAccess, AnswerTag SelectedBrandFilterAnswer)
        {
            var nomenclatureSectionName = string.Empty;

            //For supporting custom json product search section name
            if (windowGroup.ParadigmPlusAppConfig.ProductSearchSectionName == null)
                section.SectionName = Strings.ProductSearch;
            else
                section.SectionName = windowGroup.ParadigmPlusAppConfig.ProductSearchSectionName;

            section.SectionType = QuestionSectionType.Nomenclature;
            section.UniqueIdentifier = BusinessLogicQandA.NOMENCLATURE_SECTION_ID;
            section.ExpandedByDefault = true;

            var window = windowGroup.WindowSets[0].Windows[0];
            var theseWindows = new WindowList(1) { window };
            var theseWindowIDs = new List<Guid>(1) { window.ID };
            var theseQuestionGroups = window.QuestionGroups;
            var sectionsSeen = new Hashtable();

            var nomenclatureGroupName = "";
            if (theseQuestionGroups != null && theseQuestionGroups.Count > 0)
            {
                nomenclatureGroupName = theseQuestionGroups[0].Name;
            }

            var nomenclatureSubSection = new QuestionSectionInformation
            {
                SectionName = nomenclatureGroupName,
                SectionType = QuestionSectionType.Nomenclature,
                ExpandedByDefault = false,
                GroupOrder = Int32.MinValue,
                UniqueIdentifier = BusinessLogicQandA.NOMENCLATURE_SUBSECTION_ID
            };

            var dParams = new GenerateDecModeQandAParams(null, null, windowGroup, null, null, null, false, null, null,
                numericDisplayParameters, windowSetDimensionCache, null, null, null, null, null, null, null, 0, null, null, null,
                false, false, false, false, false, false);

            foreach (Dimension oDim in windowGroup.WindowSets[0].Dimensions)
            {
                if (oDim.Visible)
                {
                    BusinessLogicQandA.AddWindowSetDimension(windowGroup.WindowSets[0], oDim, QuestionClass.WindowSetDimension, nomenclatureSubSection, dParams, string.Empty);
                }
            }

            foreach (var oQuestionGroup in theseQuestionGroups)
            {
                foreach (var oQuestion in oQuestionGroup.Questions)
                {
                    if (oQuestion.Visible)
                    {
                        QuestionInformation oQi = BusinessLogicQandA.AddWindowQuestion(window, theseWindowIDs, theseWindows, oQuestion, oQuestionGroup, QuestionClass.WindowQuestion, null, false, sectionsSeen, dParams);
                        if (oQi != null)
                            nomenclatureSubSection.AddSubQuestion(oQi);
                    }
                    //Find the unanswered image answer
                    if (nomenclatureSectionName == string.Empty)
                    {
                        foreach (var a in oQuestion.Answers)
                        {
                            if (a.IsBlankAnswer())
                            {
                                nomenclatureSectionName = a.HelpImage;
                                break;
                            }
                        }
                    }
                }
            }

            //Add the nomenclature brand drop down
            var nomenBrandQuestion = new QuestionInformation();
            nomenBrandQuestion.BrandID = windowGroup.DataAccess.CurrentBrandID;
            nomenBrandQuestion.NomenclatureAnswerBrandIDs = new List<Int32>();
            nomenBrandQuestion.UnansweredAnswerImagePath = nomenclatureSectionName;
            nomenBrandQuestion.QuestionClass = QuestionClass.NonemclatureBrandFilter;
            if (SelectedBrandFilterAnswer != null)
            {
                nomenBrandQuestion.AnswerText = SelectedBrandFilterAnswer.AnswerText;
                nomenBrandQuestion.AnswerBrandID = SelectedBrandFilterAnswer.BrandID;
            }
            else
            {
                nomenBrandQuestion.AnswerText = string.Empty;
                nomenBrandQuestion.AnswerBrandID = null;
            }

            // Get all the product selection brands for the current nomenclature version,
            // and add those which don't match the current brand to the filter dropdown
            var version = windowGroup.DataAccess.GetEffectiveNomenclatureVersion(windowGroup.WindowSets[0].WSID);
            if (version != null)
            {
                foreach (IAppDataAccess oBrandDA in AllDataAccess.ProductSelectionBrands)
                {
                    // Only other non-nomenclature brands that map this version are offered in the
                    // filter.
                    if (oBrandDA.CurrentBrandID != windowGroup.DataAccess.CurrentBrandID
                        && !oBrandDA.IsNomenclatureBrand && oBrandDA.GetNomenclatureVersionID(version) > 0)
                    {
                        nomenBrandQuestion.NomenclatureAnswerBrandIDs.Add(oBrandDA.CurrentBrandID);
                    }
                }

                if (windowGroup.ParadigmPlusAppConfig != null &&
                    windowGroup.ParadigmPlusAppConfig.NomenclatureBrandQuestionName != string.Empty)
                {
                    nomenBrandQuestion.QuestionText = windowGroup.ParadigmPlusAppConfig.NomenclatureBrandQuestionName;
                }
                else
                {
                    nomenBrandQuestion.QuestionText = Strings.Brand;
                }

                nomenclatureSubSection.AddSubQuestion(nomenBrandQuestion);
            }

            // Add a 'view product matches' question, section can be clicked to bring up matches
            var viewProductMatchesQuestion = new QuestionInformation();
            viewProductMatchesQuestion.BrandID = windowGroup.DataAccess.CurrentBrandID;
            viewProductMatchesQuestion.QuestionText = Strings.ViewProductMatches;
            viewProductMatchesQuestion.QuestionClass = QuestionClass.ProductMatches;
            nomenclatureSubSection.AddSubQuestion(viewProductMatchesQuestion);

            section.AddSubSection(nomenclatureSubSection);
        }

        /// <summary>
        /// Handles the actual update.
        /// </summary>
        /// <param name="brandWG"></param>
        /// <param name="nomenclatureWG"></param>
        /// <param name="AFBL"></param>
        /// <param name="iNomeclatureWSID"></param>
        /// <param name="iVersionID"></param>
        /// <param name="returnNomenMatchQAPairs"></param>
        /// <param name="dctQAMatchList"></param>
        /// <returns></returns>
        internal static bool UpdateSpecificNomenclatureVersionWindowGroup(AWindowGroup brandWG, AWindowGroup nomenclatureWG, AddFormBusinessLogic addFormLogic,
            int nomWSIDToUse, int versionID, Boolean returnNomenMatchQAPairs, out Dictionary<string, string[]> dctQAMatchList, NomenclatureRoles role, int? windowsetIndex)
        {
            dctQAMatchList = new Dictionary<string, string[]>();

            IAppDataAccess brandDA = brandWG.DataAccess;
            IAppDataAccess nomenclatureDA = nomenclatureWG.DataAccess;
            var changesMade = false;

            //Reset the nomenclature answers
            if (nomenclatureWG.WindowSets.Count == 0 || nomWSIDToUse != nomenclatureWG.WindowSets[0].WSID)
            {
                AWindowset newWindowSet = addFormLogic.RetrieveChosenWindowsetObject(nomWSIDToUse, nomenclatureDA.CurrentBrandID, null, false, false);
                if (newWindowSet == null)
                {//Something went wrong while creating new windowSet, return
                    return (ClearNomenclatureAnswers(nomenclatureWG));
                }

                nomenclatureWG.ClearAllData();
                Boolean bDEC;
                addFormLogic.RunLogicForWindowSetAdd(out bDEC, ref nomenclatureWG, newWindowSet, EUnitType.Custom, null, Guid.Empty, null);
                addFormLogic.PerformMullValidation(nomenclatureWG, newWindowSet);
                nomenclatureWG.CalcMullWindowGroups(false);
                changesMade = true;
            }

            //Get mapping rules for the specific nomenclature version
            Dictionary<QAPair, NomenclatureMappingRuleList> dicSetToRules = brandDA.GetAllNomenclatureMappingRulesPerNomenclatureAnswer(versionID);
            // Dimensions are matched only with a single brand window set and the Applied role.
            // With several sets there is no way to tell which one the dimension mapping belongs
            // to.
            if (brandWG.WindowSets.Count < 2 && role == NomenclatureRoles.Applied)
            {
                //With one window set we can apply these dimensions into the nomenclature mapping matching load.  
                //With two or more window sets we can't because we don't know which window set to target the mapping load.

                //Now Set the new nomenclature values by rejecting changes
                DimensionList dups = nomenclatureWG.WindowSets[0].Dimensions;
                DimensionList failedDimensions = (DimensionList)dups.Clone();
                brandWG.LibraryObject.UpdateNomenclatureDimensions(new UpdateNomenclatureDimensionsParameters(failedDimensions, brandWG, nomenclatureWG.DataAccess.BackendMeasurementType, role));
                foreach (Dimension dim in dups)
                {
                    if (dim.Visible)
                    {
                        Dimension dim2 = failedDimensions[dim.BackendName];
                        if (dim2 != null)
                        {
                            if (dim2.IsMultiChoice())
                            {
                                if (dim2.CurrentAnswerBackendName != dim.CurrentAnswerBackendName)
                                {
                                    nomenclatureWG.WindowSets[0].TrackDimensionChange(dim, dim2.CurrentAnswer, AnsweredBy.NomenclatureMatch);
                                    nomenclatureWG.WindowSets[0].FillWindowsWrap();
                                    changesMade = true;
                                }
                            }
                            else
                            {
                                // Numeric dimensions are compared within the dimension's
                                // tolerance, so rounding between measurement systems does not
                                // count as a change.
                                if (Math.Abs((dim2.Value - dim.Value)) > dim.CompareValueTolerance)
                                {
                                    nomenclatureWG.WindowSets[0].TrackDimensionChange(dim, dim2.Value, AnsweredBy.NomenclatureMatch);
                                    nomenclatureWG.WindowSets[0].FillWindowsWrap();
                                    changesMade = true;
                                }
                            }

                            if ((returnNomenMatchQAPairs))
                            {
                                // changesMade can already be true from the window set reset or an
                                // earlier dimension. In that case every visible dimension is
                                // reported, not only those that changed.
                                if (changesMade || dim2.CurrentAnswerBackendName == dim.CurrentAnswerBackendName)
                                {
                                    if (dim2.IsMultiChoice())
                                    {
                                        dctQAMatchList.Add(String.Format("{0}{1}", dim2.BackendName, versionID), new string[] { dim2.DisplayName, dim2.CurrentAnswer.DisplayName });
                                    }
                                    else
                                    {
                                        dctQAMatchList.Add(String.Format("{0}{1}", dim2.BackendName, versionID), new string[] { dim2.DisplayName, String.Format("{0}", dim2.Value) });
                                    }
                                }
                            }
                        }
                    }

                }
            }

            // Pull all single choice question from nomenclature brand model and apply to the current brand model else apply defaults
            var questions = GetFilteredNomenclatureAnswerQuestions(nomenclatureWG, role, NomenclatureQuestionSearchTypes.AllMultiChoice,
                NomenclatureQuestionClass.ReverseMapped, false);

            var nomWindowset = nomenclatureWG.WindowSets[0];
            var appliedQuestions = false;

            var firstWindow = nomWindowset.Windows[0];
            foreach (var qna in questions)
            {
                var question = qna.Item2;

                var answers = new List<Answer>(question.Answers.Count);
                Answer defaultAnswer = null;
                Answer firstValidAnswer = null;
                // The current answer is tried first so an already valid choice is kept. Blank
                // answers serve only as the fallback when nothing matches.
                foreach (var a in question.Answers)
                {
                    if (a.Visible)
                    {
                        if (a.IsBlankAnswer())
                        {
                            defaultAnswer = a;
                        }
                        else if (a == question.CurrentAnswer)
                        {
                            answers.Insert(0, a);
                        }
                        else
                        {
                            answers.Add(a);
                        }
                    }
                }

                foreach (var answer in answers)
                {
                    QAPair oQA = new QAPair(question.QuestionID, answer.ID);
                    NomenclatureMappingRuleList oRules;
                    if (dicSetToRules.TryGetValue(oQA, out oRules) && oRules.Count > 0 && DoesWindowGroupSatisfyAnyRule(brandWG, oRules, windowsetIndex))
                    {
                        firstValidAnswer = answer;
                        break;
                    }
                }

                // If we don't find any answer, fallback to unanswered answer if its thr first(well currently there seem to be no point in unanswered
                // if its created as unanswered we may as well only set the current one, which was not set yet). The question should be set to unanswered though.
                if (firstValidAnswer == null)
                {
                    // Set default answer to unanswered if exists
                    firstValidAnswer = defaultAnswer;
                }

                // There should always be a un-answered answer to load default on new nomenclature match, previously there is maybe some option to keep previous 
                // answer if match is not found based on new nomenclature.  
                if (firstValidAnswer != null && question.CurrentAnswer != firstValidAnswer)
                {
                    changesMade = true;
                    firstWindow.TrackQuestionChange(question, firstValidAnswer, AnsweredBy.NomenclatureMatch);
                    appliedQuestions = true;
                }

                if ((returnNomenMatchQAPairs))
                {
                    // A null second entry means no rule-backed answer was found and the question
                    // fell back to unanswered.
                    if (firstValidAnswer != defaultAnswer)
                        dctQAMatchList.Add(String.Format("{0}{1}", question.BackendName, versionID), new string[] { question.DisplayName, firstValidAnswer.DisplayName });
                    else
                        dctQAMatchList.Add(String.Format("{0}{1}", question.BackendName, versionID), new string[] { question.DisplayName, null });
                }
            }

            //Apply walls changes if anything
            if (appliedQuestions)
            {
                nomenclatureWG.WindowSets[0].FillWindowsWrap();
            }

            return changesMade;
        }

        private static Boolean DoesWindowGroupSatisfyAnyRule(AWindowGroup windowGroup, NomenclatureMappingRuleList rules, int? windowsetIndex)
        {
            //Hold off checking the Windows
            var wrappingMatchAtLeastOneRule = new NomenclatureMappingRuleList[windowGroup.WindowSets.Count];

            //Simple pass to make rules with no mapped answers that's easy to eliminate for null values
            for (var i = 0; i < windowGroup.WindowSets.Count; i++)
            {
                if (windowsetIndex == null || i == windowsetIndex)
                {
                    var windowSet = windowGroup.WindowSets[i];
                    wrappingMatchAtLeastOneRule[i] = rules.GetRulesForWindowSet(windowSet.WSID, windowSet.SeriesID);

                    foreach (var rule in wrappingMatchAtLeastOneRule[i])
                    {
                        // A rule with no mapped answers accepts any configuration, so one such
                        // rule ends the search with true.
                        if (!rule.HasAnyMappedAnswers())
                        {
                            //There are no mapped answers for this rule, i.e. "don't care,"
                            //so this is the best possible match
                            return (true);
                        }
                    }
                }
            }

            //Loop for windows
            for (var i = 0; i < windowGroup.WindowSets.Count; i++)
            {
                if (windowsetIndex == null || i == windowsetIndex)
                {
                    var windowSet = windowGroup.WindowSets[i];
                    foreach (var rule in wrappingMatchAtLeastOneRule[i])
                    {
                        var windowSetSatisfiesRule = true;
                        if (rule.HasMappedAnswers(QAPairQuestionLevel.Wrapping))
                        {
                            // Wrapping answers need to be satisfied by just one wrapping.
                            foreach (var wrapping in windowGroup.mullWindowGroups)
                            {
                                windowSetSatisfiesRule = DoesWrappingSatisfyRuleQuestions(wrapping, rule.WrappingAnswers);
                                if (windowSetSatisfiesRule)
                                {
                                    break;
                                }
                            }
                        }
                        if (windowSetSatisfiesRule && rule.MatchesLayoutQuestions(windowSet) && rule.MatchesGrillePattern(windowSet) && rule.MatchesGrilleApp(windowSet)
                            )
                        {
                            if (rule.HasMappedAnswers(QAPairQuestionLevel.Window))
                            {
                                // Each flag records whether a rule answer has been found anywhere
                                // in the current window tree. The flags are cleared before the
                                // next top-level window.
                                var satisfiedRules = new Boolean[rule.WindowAnswers.Count];

                                foreach (var window in windowSet.Windows)
                                {
                                    if (DoesWindowSatisfyRuleQuestions(window, rule.WindowAnswers, satisfiedRules))
                                    {
                                        windowSetSatisfiesRule = true;
                                        break;
                                    }

                                    windowSetSatisfiesRule = false;
                                    for (var i1 = 0; i1 < satisfiedRules.Length; i1++)
                                    {
                                        satisfiedRules[i1] = false;
                                    }
                                    //If this windowset does not contain a window that meets the rule, continue on to the next windowset.
                                }
                            }
                            if (windowSetSatisfiesRule)
                            {
                                return (true);
                            }
                        }
                    }
                }
            }

            return (false);
        }

        private static Boolean DoesWrappingSatisfyRuleQuestions(AMullWindowGroup mullWindowGroup, QAPairList desiredAnswers)
        {
            // A wrapping with no question groups never satisfies, even when desiredAnswers is
            // empty.
            if (mullWindowGroup.WrappingDLL.QuestionGroups.Count > 0)
            {
                foreach (QAPair desiredAnswer in desiredAnswers)
                {
                    if (!desiredAnswer.IsSelectedInList(mullWindowGroup.WrappingDLL.QuestionGroups))
                    {
                        return (false);
                    }
                }
                return (true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// Satisfaction builds up across the window, its subunits and the window set's sibling
        /// subunits through the shared flags. A window with no question groups cannot satisfy on
        /// its own.
        /// </summary>
        private static Boolean DoesWindowSatisfyRuleQuestions(AWindow window, QAPairList desiredAnswers, Boolean[] satisfied)
        {
            var windowSatisfiesRule = window.QuestionGroups.Count == 0 ? false : true;
            for (var i = 0; i < desiredAnswers.Count; i++)
            {
                if (!satisfied[i] && desiredAnswers[i].IsSelectedInList(window.QuestionGroups))
                {
                    satisfied[i] = true;
                }
                windowSatisfiesRule = windowSatisfiesRule && satisfied[i];
            }

            if (!windowSatisfiesRule && window.SubUnits.Count > 0)
            {
                foreach (AWindow subUnit in window.SubUnits)
                {
                    if (DoesWindowSatisfyRuleQuestions(subUnit, desiredAnswers, satisfied))
                    {
                        windowSatisfiesRule = true;
                        break;
                    }
                }
            }

            if (!windowSatisfiesRule && window.ParentWindowset != null && window.ParentWindowset.SubUnits.Count > 0)
            {
                foreach (AWindow sibling in window.ParentWindowset.SubUnits)
                {
                    if (DoesWindowSatisfyRuleQuestions(sibling, desiredAnswers, satisfied))
                    {
                        windowSatisfiesRule = true;
                        break;
                    }
                }
            }

            return (windowSatisfiesRule);
        }

        /// <summary>
        /// Clears the nomenclature answers.
        /// </summary>
        /// <param name="nomenclatureWG">Nomenclature window group to clear all nomenclature answers</param>
        public static bool ClearNomenclatureAnswers(AWindowGroup nomenclatureWG)
        {
            var changesMade = false;
            var changedWindowQuestions = false;

            if (nomenclatureWG != null)
            {
                foreach (AWindowset oWS in nomenclatureWG.WindowSets)
                {
                    //Clear out nomenclature dimensions
                    foreach (Dimension oDim in oWS.Dimensions)
                    {
                        if (oDim.Visible && !oDim.IsNotAnswered(true))
                        {
                            if (oDim.IsMultiChoice())
                            {
                                foreach (Answer dimAnswer in oDim.Answers)
                                {
                                    if (dimAnswer.Visible && dimAnswer.IsBlankAnswer())
                                    {
                                        oWS.TrackDimensionChange(oDim, dimAnswer, AnsweredBy.Java);
                                        oWS.FillWindowsWrap();
                                        changesMade = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Non-multichoice dimensions are cleared with -1.
                                oWS.TrackDimensionChange(oDim, -1, AnsweredBy.Java);
                                oWS.FillWindowsWrap();
                                changesMade = true;
                            }
                        }
                    }

                    //Clear out nomenclature questions. If a question has a blank answer (currently limited to multichoice), set it to that.
                    foreach (AWindow oW in oWS.Windows)
                    {
                        foreach (QuestionGroup oQG in oW.QuestionGroups)
                        {
                            foreach (Question question in oQG.Questions)
                            {
                                if (question.Visible && !question.IsNotAnswered(true))
                                {
                                    switch (question.QuestionType)
                                    {
                                        case QuestionTypes.Standard:
                                        case QuestionTypes.Custom:
                                            foreach (Answer answer in question.Answers)
                                            {
                                                if (answer.Visible && answer.IsBlankAnswer())
                                                {
                                                    oW.TrackQuestionChange(question, answer, AnsweredBy.Java);
                                                    changedWindowQuestions = true;
                                                    break;
                                                }
                                            }
                                            break;
                                        case QuestionTypes.BetterBest:
                                            oW.TrackQuestionChange(question, -1, AnsweredBy.Java);
                                            changedWindowQuestions = true;
                                            break;
                                        case QuestionTypes.DirectInput:
                                            oW.TrackQuestionChange(question, String.Empty, AnsweredBy.Java);
                                            changedWindowQuestions = true;
                                            break;

                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (changedWindowQuestions)
            {
                foreach (AWindowset oWS in nomenclatureWG.WindowSets)
                {
                    oWS.FillWindowsWrap();
                }
                changesMade = true;
            }
            return changesMade;
        }

        /// <summary>
        /// Applies the nomenclature placed in the given window group to the brand specific, based on an evaluation of
        /// the current R-data.
        /// </summary>
        /// <param name="oNomWG"></param>
        /// <param name="oWS"></param>
        public static bool ApplyNomenclature(AWindowGroup nomenclatureWG, AWindowGroup brandWG, Boolean answerUnmapped,
            out QAPairList failedAnswers, out DimensionList failedDimensions, out LimitationList hardLimitations,
            ref UpdateLayoutQuestionList updateLayoutQuestionList, Boolean skipLayoutQuestionChangeLim,
            BackgroundWorker worker, NomenclatureMappingRuleList rulesToTry, NomenclatureRoles role,
            QAPairList SpecificAnswersToApply, Boolean ApplyDimensions, int? windowsetIndex, bool forAssessment)
        {
            failedAnswers = null;
            failedDimensions = null;
            hardLimitations = null;

            if (nomenclatureWG.WindowSets.Count == 0 || nomenclatureWG.WindowSets[0].Windows.Count == 0)
            {
                return (true);
            }

            var inclusionNomenclatureQuestionClass = NomenclatureQuestionClass.Applied;

            //Step 1: Grab the nomenclature answers from the specified window group.

            QAPairList selectedNomenclatureAnswers;
            if (SpecificAnswersToApply != null)
            {
                selectedNomenclatureAnswers = SpecificAnswersToApply;
            }
            else
            {
                selectedNomenclatureAnswers = GetNomenclatureAnswers(nomenclatureWG, role, inclusionNomenclatureQuestionClass);
            }

            // failedAnswers starts with every selected answer. Entries are removed as rules are
            // shown to be met, so whatever remains is reported as failed.
            failedAnswers = new QAPairList(selectedNomenclatureAnswers);

            //Step 2: Enforce the nomeclature's dimensions.
            if (ApplyDimensions)
            {
                ApplyNomenclatureDimensions(nomenclatureWG, brandWG, answerUnmapped, out failedDimensions, role);
                if (failedDimensions.Count != 0)
                {
                    return (false);
                }
            }

            if (worker != null && worker.CancellationPending)
            {
                return (false);
            }

            //Step 3: Calculate all hard limitations until all nomenclature answers have been applied, if possible.
            ArrayList currentLimitations = brandWG.CalcAllLimitations(false, false, false, true);

            // A layout corner limitation together with pending layout updates is saved so the
            // caller can offer those layout changes.
            if (IsCausedByLayoutQuestionChangeLimitation(currentLimitations))
            {
                if (updateLayoutQuestionList == null || updateLayoutQuestionList.Count == 0)
                {
                    if (brandWG.WindowSets.Count > 0 && brandWG.WindowSets[0].UpdateLayoutQuestionList.Count > 0)
                    {
                        updateLayoutQuestionList = (UpdateLayoutQuestionList)brandWG.WindowSets[0].UpdateLayoutQuestionList.Clone();
                    }
                }
            }

            if (worker != null && worker.CancellationPending)
            {
                return (false);
            }

            // If answerUnmapped is false, then don't apply any hard limitations and instead trust that the nomenclature answers
            // will fix the limatations when they're applied.
            if (answerUnmapped)
            {
                foreach (Limitations oLim in currentLimitations)
                {
                    if (oLim.IsHardStop)
                    {
                        if (!skipLayoutQuestionChangeLim || !IsLayoutQuestionChangeLimitation(oLim))
                        {
                            return (false);
                        }
                    }
                }
            }

            //Step 4: Match the desired answers to rule mappings. We can hack the answerUnmapped mode by just adding rules to the fetched
            // set that, when applied, will apply 'Don't Care' to the answers in question.
            if (selectedNomenclatureAnswers.Count > 0)
            {
                Dictionary<QAPair, NomenclatureMappingRuleList> selectedAnswersToRules = GetSelectedAnswersToMappingRules(nomenclatureWG, brandWG.DataAccess, selectedNomenclatureAnswers, role, inclusionNomenclatureQuestionClass);
                if (selectedAnswersToRules == null)
                {
                    return (false);
                }

                if (worker != null && worker.CancellationPending)
                {
                    return (false);
                }

                //Step 5: Iterate over the available window sets.  Assume that multiple window sets have all nomenclature mappings. Build up a set of options,
                // and pick an option that has no LimitationErrors.  If none, pick an option that only has natural layout-question limitations.
                int windowSetIndex = -1;
                foreach (AWindowset oWS in brandWG.WindowSets)
                {
                    windowSetIndex++;

                    if (windowsetIndex != null && windowSetIndex != windowsetIndex)
                        continue;

                    var rulesForAnswers = new List<NomenclatureMappingRuleList>(selectedNomenclatureAnswers.Count);

                    var matchedSomeOrAllRules = false;
                    var possibilityCount = 1;

                    //Used to filter out rules down the tree
                    WindowList oWindowsAndSubunits = null;
                    foreach (var varAnswersToRules in selectedAnswersToRules)
                    {
                        Boolean bIsMatched = true;
                        var filteredRules = varAnswersToRules.Value.GetRulesForWindowSet(oWS.WSID, oWS.SeriesID);

                        if (rulesToTry != null)
                        {
                            NomenclatureMappingRuleList filteredRulesToTry = new NomenclatureMappingRuleList(rulesToTry.Count);
                            foreach (var rule in rulesToTry)
                            {
                                if (rule.NomenclatureAnswer.QuestionID == varAnswersToRules.Key.QuestionID)
                                {
                                    filteredRulesToTry.Add(rule);
                                }
                            }
                            if (filteredRulesToTry.Count != 0)
                            {
                                filteredRules = filteredRulesToTry;
                            }
                        }

                        //From here on change to filter out rules that don't exist on this unit.
                        EliminateRulesUsingNonexistentWindowQuestion(oWS, filteredRules, ref oWindowsAndSubunits);

                        if (filteredRules.Count != 0)
                        {
                            bIsMatched = false;
                            foreach (var rule in filteredRules)
                            {
                                //At least one rule matches this answer without considering the layout answers.
                                if (!rule.HasAnyMappedAnswers())
                                {
                                    bIsMatched = true;
                                    break;
                                }
                            }
                            if (bIsMatched)
                            {
                                failedAnswers.Remove(varAnswersToRules.Key);
                            }
                            else
                            {
                                Boolean bHaveLayoutAnsRule = false;
                                Boolean bMatchLayout = false;
                                foreach (var rule in filteredRules)
                                {
                                    //Match revers mapping both types of rules, those that have and does not have LD
                                    if (rule.HasMappedAnswers(QAPairQuestionLevel.Layout))
                                    {
                                        bHaveLayoutAnsRule = true;
                                        bMatchLayout = bMatchLayout || rule.MatchesLayoutQuestions(oWS);
                                        if (bMatchLayout)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (bHaveLayoutAnsRule)
                                {
                                    if (bMatchLayout)
                                    {
                                        //At least one rule matches this answer, with already set LD in this case.
                                        failedAnswers.Remove(varAnswersToRules.Key);
                                    }
                                    else
                                    {
                                        // Fall out and just try to find any rule that might work, fails only if answer unmapped is false in which case we have to stop process since
                                        // user has insist on not mapped any unmapped answer.
                                        if (brandWG.WindowSets.Count != 1 && windowsetIndex == null)
                                        {
                                            continue;
                                        }

                                        return (false);
                                    }
                                }
                                else
                                {
                                    matchedSomeOrAllRules = true;
                                    rulesForAnswers.Add(filteredRules);
                                    // The number of rule combinations is the product of the
                                    // per-answer rule counts, so it grows quickly: three answers
                                    // with 4 rules each give 64 attempts.
                                    possibilityCount *= filteredRules.Count;
                                }
                            }
                        }
                    }

                    if (matchedSomeOrAllRules || answerUnmapped)
                    {
                        BusinessLogicNomenclature.MappingRuleStates[,] assessmentStates = null;
                        //Note this loop is backwards because we're iterating over the matrix of possibilities of rules/questionless, not going down
                        //the continually narrowing refinement trail.  So, our starting loops are even less desirable than the rest of them.
                        for (var i = 0; i < possibilityCount; i++)
                        {
                            var rules = new NomenclatureMappingRuleList(rulesForAnswers.Count);
                            var iterator = 1;
                            for (var j = 0; j < rulesForAnswers.Count; j++)
                            {
                                var currentRules = rulesForAnswers[j];
                                if (currentRules.Count == 1)
                                {
                                    rules.Add(currentRules[0]);
                                }
                                else
                                {
                                    // Mixed-radix decode of i: each answer with more than one
                                    // candidate rule is a digit whose radix is its rule count, so
                                    // every i in 0..possibilityCount-1 picks a distinct
                                    // combination. Example: counts 2 and 3 give 6 combinations;
                                    // i=4 picks rule 4%2=0 of the first list and (4/2)%3=2 of the
                                    // second. Lists with one rule are not digits and leave the
                                    // iterator unchanged.
                                    var ruleIndex = (i / iterator) % currentRules.Count;
                                    rules.Add(currentRules[ruleIndex]);
                                    iterator *= currentRules.Count;
                                }
                            }

                            // Only the final combination is passed as the last try, which relaxes
                            // the conflict check and lets partially satisfied rules clear their
                            // answers from failedAnswers.
                            if (ApplyNomenclatureMappingRulesToWindowSet(oWS, rules, answerUnmapped, i + 1 >= possibilityCount, failedAnswers,
                                worker, currentLimitations, ref updateLayoutQuestionList, skipLayoutQuestionChangeLim, forAssessment, ref assessmentStates))
                            {
                                //The window set was able to successfully apply proper nomenclature answers.
                                break;
                            }
                        }
                        //quick hack to update the current limitations for the windowset once all the answers for that window subunit have been updated.
                        currentLimitations = brandWG.CalcAllLimitations(false, false, false, false);
                        if (IsCausedByLayoutQuestionChangeLimitation(currentLimitations))
                        {
                            if (updateLayoutQuestionList == null || updateLayoutQuestionList.Count == 0)
                            {
                                if (oWS.UpdateLayoutQuestionList.Count > 0)
                                {
                                    updateLayoutQuestionList = (UpdateLayoutQuestionList)oWS.UpdateLayoutQuestionList.Clone();
                                }
                            }
                        }
                    }
                }
            }

            //Step 6: Re-enforce dimensions.

            //first check if we broke a limitation.
            foreach (Limitations oLim in currentLimitations)
            {
                if (oLim.IsHardStop)
                {
                    if (!skipLayoutQuestionChangeLim || !IsLayoutQuestionChangeLimitation(oLim))
                    {
                        if (hardLimitations == null)
                        {
                            hardLimitations = new LimitationList(currentLimitations.Count);
                        }
                        hardLimitations.Add(oLim);
                        // Only the first qualifying hard limitation is recorded. A non-null list
                        // is enough to make the result fail.
                        break;
                    }
                }
            }

            return (failedAnswers == null || failedAnswers.Count == 0) && (failedDimensions == null || failedDimensions.Count == 0) && hardLimitations == null;
        }

        /// <summary>
        /// True only when at least one layout change limitation exists and no other limitation is a
        /// hard stop.
        /// </summary>
        private static Boolean IsCausedByLayoutQuestionChangeLimitation(System.Collections.ArrayList oLimitations)
        {
            Boolean bResult = false;
            foreach (Limitations oLimitation in oLimitations)
            {
                if (IsLayoutQuestionChangeLimitation(oLimitation))
                {
                    bResult = true;
                }
                else if (oLimitation.IsHardStop)
                {
                    return (false);
                }
            }
            return (bResult);
        }

        private static Boolean IsLayoutQuestionChangeLimitation(Limitations oLim)
        {
            bool bResult = false;
            if (oLim.LimitationType == LimitationTypes.LayoutCorner)
            {
                AWindowset oWS = oLim.ReferenceToSource;
                if (oWS != null && oWS.UpdateLayoutQuestionList.Count > 0)
                {
                    bResult = true;
                }
            }
            return (bResult);
        }

        public static void ApplyNomenclatureDimensions(AWindowGroup nomenclatureWG, AWindowGroup brandWG, Boolean applyDefaults, out DimensionList failedDimensions, NomenclatureRoles role)
        {
            // Make a list of the nomenclature dimensions.
            var dimensionList = new DimensionList(nomenclatureWG.WindowSets[0].Dimensions.Count);
            foreach (var dimension in nomenclatureWG.WindowSets[0].Dimensions)
            {
                if (dimension.Visible && dimension.IsNotAnswered(true) == false)
                {
                    dimensionList.Add(dimension.Clone());
                }
            }

            var pwdp = new ApplyNomenclatureDimensionsParameters(dimensionList, applyDefaults, brandWG, nomenclatureWG.DataAccess.BackendMeasurementType, role);
            brandWG.LibraryObject.ApplyNomenclatureDimensions(pwdp);
            failedDimensions = pwdp.FailedDimensions;
        }

        /// <summary>
        /// Applies the nomenclature mapping rules to a window.
        /// </summary>
        /// <param name="windowSet">Windowset to apply nomenclature mapping rules on.</param>
        /// <param name="rules">Nomenclature mapping rules to apply.</param>
        /// <param name="answerUnmapped">Flag that determines whether to answer unmapped questions to allow matches or just experimenting on possibilities</param>
        /// <param name="isLastTry">Flag that determines if this is the last attempt to apply these rules for these answers.</param>
        /// <param name="failedAnswers">The set of unmatched nomenclature answers, where the questions were unanswered for all successful rules and removed from the set.  Other entries will remain.  Changed in place as results are found.</param>
        /// <param name="worker">Background worker for allowing the process to be cancelled, or null.</param>
        /// <param name="prevLimitations">Collection of limitations used to determine check for avoidable or unavoidable limitations with layout corner question updates.'</param>
        /// <param name="updateLayoutQuestionList">Pointer to UpdateLayoutQuestionList</param>
        private static Boolean ApplyNomenclatureMappingRulesToWindowSet(AWindowset windowSet, NomenclatureMappingRuleList rules, Boolean answerUnmapped,
            Boolean isLastTry, QAPairList failedAnswers, BackgroundWorker worker, ArrayList prevLimitations,
            ref UpdateLayoutQuestionList updateLayoutQuestionList, Boolean skipLayoutQuestionChangeLim, bool forAssessment,
            ref MappingRuleStates[,] assessmentStates)
        {
            //Check first that any two rules have no conflict in answers being mapped. If they do, don't attempt to apply.
            NomenclatureApplicationSettings settings = rules.BuildNomenclatureApplicationSettings(windowSet);
            // Two rules that map the same question to different answers cannot both hold. Such a
            // combination is rejected outright unless it is the last one, which is still applied
            // so partial results can be recorded.
            if (!isLastTry)
            {
                for (int i = 0; i < settings.MappedAnswers.Count; i++)
                {
                    QAPair left = settings.MappedAnswers[i];
                    for (int j = i + 1; j < settings.MappedAnswers.Count; j++)
                    {
                        QAPair right = settings.MappedAnswers[j];
                        if (left.QuestionID == right.QuestionID && left.AnswerID != right.AnswerID)
                        {
                            return (false);
                        }
                    }
                }
            }

            MappingRuleStates[,] states = new MappingRuleStates[settings.MappedAnswers.Count, windowSet.Windows.Count];
            CheckNomenclatureRuleState(windowSet, settings.MappedAnswers, states, false);
            // The first states are kept as the assessment baseline so later attempts can be merged
            // into them.
            if (forAssessment && assessmentStates == null)
            {
                assessmentStates = (MappingRuleStates[,])states.Clone();
            }

            HashSet<Guid> limitationSources;
            MappingRuleResults result = ApplyNomenclatureMappingRulesToWindowSetRecurse(windowSet, answerUnmapped, isLastTry, settings, QAPairQuestionLevel.Window,
                worker, ref states, null, null, false, new HashSet<Int32>(), out limitationSources, prevLimitations, ref updateLayoutQuestionList, skipLayoutQuestionChangeLim,
                new HashSet<Guid>(), new HashSet<Guid>(), forAssessment); //to be changed by recursive algorithm.

            if (result == MappingRuleResults.Cancelled)
            {
                return (false);
            }
            else if (result == MappingRuleResults.Success)
            {
                foreach (NomenclatureMappingRule rule in rules)
                {
                    failedAnswers.Remove(rule.NomenclatureAnswer);
                }
            }
            else if (isLastTry)
            {
                MappingRuleStates[,] intendedState = states;
                if (forAssessment)
                {
                    intendedState = MergeStates(states, assessmentStates);
                }
                foreach (NomenclatureMappingRule rule in rules)
                {
                    Boolean remove = true;
                    QAPairList properAnswers = new QAPairList();
                    if (rule.HasMappedAnswers(QAPairQuestionLevel.Window))
                    {
                        properAnswers.AddRange(rule.WindowAnswers);
                    }
                    if (rule.HasMappedAnswers(QAPairQuestionLevel.Wrapping))
                    {
                        properAnswers.AddRange(rule.WrappingAnswers);
                    }
                    foreach (QAPair answer in properAnswers)
                    {
                        // IndexOf relies on each rule answer being in MappedAnswers, which the
                        // settings were built from.
                        int answerIndex = settings.MappedAnswers.IndexOf(answer);
                        Boolean satisfiedAnswer = false;
                        for (int j = 0; j < intendedState.GetLength(1); j++)
                        {
                            if (intendedState[answerIndex, j] == MappingRuleStates.Applied)
                            {
                                satisfiedAnswer = true;
                                break;
                            }
                        }
                        if (!satisfiedAnswer)
                        {
                            remove = false;
                            break;
                        }
                    }
                    if (remove)
                    {
                        failedAnswers.Remove(rule.NomenclatureAnswer);
                    }
                }
            }
            else if (forAssessment)
            {
                assessmentStates = MergeStates(assessmentStates, states);
            }

            return (result == MappingRuleResults.Success);
        }

        private static MappingRuleResults ApplyNomenclatureMappingRulesToWindowSetRecurse(AWindowset windowSet,
            Boolean answerUnmapped, Boolean isLastTry, NomenclatureApplicationSettings settings, QAPairQuestionLevel questionLevel,
            BackgroundWorker worker, ref MappingRuleStates[,] states,
            QuestionGroup prevGroup, Question prevQuestion, Boolean pastFinalMapped, HashSet<int> failedAnswers,
            out HashSet<Guid> limitationSources, ArrayList prevLimitations, ref UpdateLayoutQuestionList updateLayoutQuestionList, Boolean skipLayoutQuestionChangeLim, HashSet<Guid> finalizedQuestions,
            HashSet<Guid> processedQuestions, bool forAssessment)
        {
            limitationSources = null;

            QuestionGroup chosenGroup;
            List<Question> chosenQuestions;
            List<AWindow> chosenWindows;
            if (!FindNextQuestion(windowSet, answerUnmapped, settings, ref questionLevel,
                    ref prevGroup, ref prevQuestion, out chosenGroup, out chosenQuestions, out chosenWindows))
            {
                // If we didn't find a question, check if we're done.

                if (!AreAllAnswersApplied(states, failedAnswers))
                {
                    return (MappingRuleResults.OtherFailure);
                }
                return (MappingRuleResults.Success);
            }
            Guid questionID = chosenQuestions[0].QuestionID;

            //early exit for unmapped questions
            if (answerUnmapped && !pastFinalMapped)
            {
                if (settings.IsQuestionPastFinalMapped(questionLevel, chosenGroup, chosenQuestions[0]))
                {
                    pastFinalMapped = true;
                    if (!AreAllAnswersApplied(states, failedAnswers))
                    {
                        return (MappingRuleResults.OtherFailure);
                    }
                }
            }

            HashSet<Guid> answerIDsForRules = null;
            if (!answerUnmapped || settings.MappedQuestionIDs.Contains(questionID))
            {
                answerIDsForRules = new HashSet<Guid>();
                foreach (QAPair pair in settings.MappedAnswers)
                {
                    if (pair.QuestionID == questionID)
                    {
                        answerIDsForRules.Add(pair.AnswerID);
                    }
                }
                // A grille type with no rule answer is treated as free, so any visible grille app
                // may be tried.
                if (answerIDsForRules.Count == 0 && questionID == NomenclatureApplicationSettings.GRILLE_TYPE_QUESTION_ID)
                {
                    answerIDsForRules = null;
                }
            }
            Boolean bMappingSpecificToRules = answerIDsForRules != null;

            //Depending on e.g. whether isLastTryt and whether dont-care, get a list of answers for each question.
            AnswerList[] possibleAnswersPerWindow;
            AnswerList[] visibleAnswersPerWindow;
            AnswerList allPossibleAnswers;
            BuildPossibleAnswers(chosenQuestions, answerIDsForRules, out possibleAnswersPerWindow, out visibleAnswersPerWindow, out allPossibleAnswers);
            // When rules name answers that are not all visible here, some rule can never be
            // satisfied on this question, so the branch fails at once.
            if (bMappingSpecificToRules && answerIDsForRules.Count != allPossibleAnswers.Count)
            {
                return (MappingRuleResults.OtherFailure);
            }
            // No usable answer at all: the question is marked finalized and processed for the
            // nested search only, then unmarked so sibling branches see the sets unchanged.
            if (!bMappingSpecificToRules && allPossibleAnswers.Count == 0)
            {
                //questions weren't present in nomenclature, so try again with next question
                //But don't try to eliminate bad rules that would be eliminated if we could answer the question.
                finalizedQuestions.Add(chosenQuestions[0].QuestionID);
                processedQuestions.Add(chosenQuestions[0].QuestionID);
                MappingRuleResults eMR = ApplyNomenclatureMappingRulesToWindowSetRecurse(windowSet,
                    answerUnmapped, isLastTry, settings, questionLevel, worker, ref states, chosenGroup, chosenQuestions[0],
                    pastFinalMapped, failedAnswers, out limitationSources, prevLimitations, ref updateLayoutQuestionList, skipLayoutQuestionChangeLim, finalizedQuestions, processedQuestions, forAssessment);
                processedQuestions.Remove(chosenQuestions[0].QuestionID);
                finalizedQuestions.Remove(chosenQuestions[0].QuestionID);
                return (eMR);
            }

            //Get current answers to revert back to later, if desired. Note these answers can be null
            Answer[] currentAnswers = new Answer[chosenQuestions.Count];
            for (int i = 0; i < chosenQuestions.Count; i++)
            {
                currentAnswers[i] = chosenQuestions[i].CurrentAnswer;
            }

            //Try applying each combination of possible, visible answers in turn.  Order matters here: we'd like ascending order.
            //Default to other failure: we always set either a prettier result, or a Java-related result.
            MappingRuleResults result = MappingRuleResults.OtherFailure;
            //Prioritize the single followed by the multiple
            for (int i = -1; i < allPossibleAnswers.Count; i++)
            {
                if (worker != null && worker.CancellationPending)
                {
                    return (MappingRuleResults.Cancelled);
                }

                Boolean bOrderChanged = true;

                for (int j = 0; j < possibleAnswersPerWindow.Length; j++)
                {
                    AnswerList possibleAnswers = possibleAnswersPerWindow[j];
                    Answer answer = null;
                    if (possibleAnswers.Count == 0)
                    {
                        answer = currentAnswers[j];
                        if (answerUnmapped && (answer == null || answer.IsBlankAnswer()) && visibleAnswersPerWindow[j].Count > 0)
                        {
                            answer = visibleAnswersPerWindow[j][0];
                        }
                    }
                    else if (i == -1)
                    {
                        answer = currentAnswers[j];
                        if (answer == null || possibleAnswers[answer.BackendName] == null)
                        {
                            answer = possibleAnswers[0]; //First answer in unsorted e.g. alphabetical order
                        }
                        else if (answer != possibleAnswers[0])
                        {
                            bOrderChanged = false;
                        }
                    }
                    else
                    {
                        answer = possibleAnswers[allPossibleAnswers[i].BackendName];
                        if (answer == null)
                        {
                            answer = currentAnswers[j];
                            if (answerUnmapped && (answer == null || answer.IsBlankAnswer()))
                            {
                                answer = possibleAnswers[0];
                            }
                        }
                    }
                    ApplyAnswer(chosenWindows[j], questionLevel, chosenGroup, chosenQuestions[j], answer);

                    if (worker != null && worker.CancellationPending)
                    {
                        return (MappingRuleResults.Cancelled);
                    }
                }
                // When every window already held the first candidate, spin -1 was the same as spin
                // 0. Setting i to 0 makes the loop increment skip that duplicate.
                if (i == -1 && bOrderChanged)
                {
                    i = 0;
                }

                //Need to do a major recalc because otherwise we won't see a geometry or other change resulting from changing grille settings.
                if (chosenQuestions[0].QuestionID == NomenclatureApplicationSettings.GRILLE_TYPE_QUESTION_ID ||
                    chosenQuestions[0].QuestionID == NomenclatureApplicationSettings.GRILLE_PATTERN_QUESTION_ID)
                {
                    windowSet.ParentWindowGroup.DrawMe();
                    windowSet.ParentWindowGroup.GrilleEngine.ApplyGrilles();
                }

                //If this is not the only spin, check if we've found answers that satisfy or break a rule.
                //Checking limitations, however, can be expensive. So strictly limit when we do it.
                Boolean thisIsTheOnlySpin = i + 1 >= allPossibleAnswers.Count;
                Boolean reallyThisIsTheOnlySpin = isLastTry && thisIsTheOnlySpin;
                // States are evaluated on a copy so a rejected spin leaves the caller's states
                // untouched. They are written back only on the branches that return.
                MappingRuleStates[,] localStates = (MappingRuleStates[,])states.Clone();
                List<int> newFailedAnswers = CheckNomenclatureRuleState(windowSet, settings.MappedAnswers, localStates, reallyThisIsTheOnlySpin);
                // newFailedAnswers is non-null when this spin turned a previously possible or
                // applied answer impossible. In that case the spin cannot be a clean success.
                Boolean couldAvoidFailures = newFailedAnswers != null;
                Boolean newFailedAnswerMatchesRule = false;
                if (bMappingSpecificToRules)
                {
                    foreach (Guid guid in answerIDsForRules)
                    {
                        Boolean isSatisfied = false;
                        int answerGuidIndex = settings.MappedAnswers.IndexOf(new QAPair(chosenQuestions[0].QuestionID, guid));
                        for (int answerIndex = 0; answerIndex < states.GetLength(1); answerIndex++)
                        {
                            if (localStates[answerGuidIndex, answerIndex] == MappingRuleStates.Applied)
                            {
                                isSatisfied = true;
                                break;
                            }
                        }
                        if (!isSatisfied)
                        {
                            newFailedAnswerMatchesRule = true;
                            if (newFailedAnswers == null)
                            {
                                newFailedAnswers = new List<int>(1);
                            }
                            newFailedAnswers.Add(answerGuidIndex);
                            break;
                        }
                    }
                }
                // An avoidable failure here means no answer was newly broken. The name is
                // inverted: it is true when this spin stays viable, and only then are limitations
                // checked before the last spin.
                Boolean avoidableFailure = !couldAvoidFailures && !newFailedAnswerMatchesRule;

                if (avoidableFailure || thisIsTheOnlySpin)
                {
                    Boolean checkLimitations = avoidableFailure || reallyThisIsTheOnlySpin;
                    ArrayList limitations = null;
                    LimitationList hardLimitations = null;
                    if (checkLimitations)
                    {
                        foreach (AMullWindowGroup mullWindowGroup in windowSet.ParentWindowGroup.mullWindowGroups)
                        {
                            // Old limitation errors are cleared so that the recalculation shows
                            // only what the current answers cause.
                            mullWindowGroup.CommonDLL.LimitationErrors.Clear();
                        }
                        limitations = windowSet.ParentWindowGroup.CalcAllLimitations(false, false, false, true);
                        if (IsCausedByLayoutQuestionChangeLimitation(limitations))
                        {
                            if (updateLayoutQuestionList == null || updateLayoutQuestionList.Count == 0)
                            {
                                if (windowSet.UpdateLayoutQuestionList.Count > 0)
                                {
                                    updateLayoutQuestionList = (UpdateLayoutQuestionList)windowSet.UpdateLayoutQuestionList.Clone();
                                }
                            }
                        }

                        if (worker != null && worker.CancellationPending)
                        {
                            return (MappingRuleResults.Cancelled);
                        }

                        foreach (Limitations oLimitation in limitations)
                        {
                            if (oLimitation.IsHardStop)
                            {
                                if (!skipLayoutQuestionChangeLim || !IsLayoutQuestionChangeLimitation(oLimitation))
                                {
                                    var bFound = false;
                                    // A hard limitation that already existed before this question
                                    // was touched, matched by message text, is not blamed on this
                                    // spin.
                                    if (prevLimitations != null)
                                    {
                                        foreach (Limitations lastLimitation in prevLimitations)
                                        {
                                            if (lastLimitation.Message == oLimitation.Message)
                                            {
                                                bFound = true;
                                            }
                                        }
                                    }
                                    if (!bFound)
                                    {
                                        if (hardLimitations == null)
                                        {
                                            hardLimitations = new LimitationList(limitations.Count);
                                        }
                                        hardLimitations.Add(oLimitation);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        limitations = prevLimitations;
                    }
                    if (hardLimitations == null || thisIsTheOnlySpin)//Irrespective of Hardlimitations it should recurse further to validate all other QNA
                    {
                        if (hardLimitations != null)
                        {
                            // A limitation counts as avoidable only if every source question was
                            // processed earlier and is not yet finalized. In that case choosing
                            // differently here cannot fix it, and control returns to the question
                            // that caused it.
                            Boolean avoidableLimitation = true;
                            foreach (Limitations limit in hardLimitations)
                            {
                                // A limitation with no source questions cannot be traced to any
                                // earlier choice, so it is always unavoidable.
                                if (limit.SourceWindowQuestions.Count == 0)
                                {
                                    avoidableLimitation = false;
                                }
                                else
                                {
                                    Boolean foundExistingQuestion = true;
                                    foreach (Question limitQuestion in limit.SourceWindowQuestions)
                                    {
                                        if (limitQuestion.QuestionID != chosenQuestions[0].QuestionID
                                            && processedQuestions.Contains(limitQuestion.QuestionID)
                                            && !finalizedQuestions.Contains(limitQuestion.QuestionID))
                                        {
                                            foundExistingQuestion = false;
                                            if (limitationSources == null)
                                            {
                                                limitationSources = new HashSet<Guid>();
                                            }
                                            limitationSources.Add(limitQuestion.QuestionID);
                                        }
                                    }
                                    if (foundExistingQuestion)
                                    {
                                        avoidableLimitation = false;
                                    }
                                }
                            }
                            if (avoidableLimitation)
                            {
                                //this can substitute for a success: refining this question choice cannot fix this problem.
                                result = MappingRuleResults.AvoidableLimitation;
                                break;
                            }
                            else
                            {
                                limitationSources = null;
                            }
                        }

                        //There were either no limitations, there are still unavoidable limitations, or we're on the last spin.
                        if (checkLimitations)
                        {
                            if (reallyThisIsTheOnlySpin)
                            {
                                finalizedQuestions.Add(chosenQuestions[0].QuestionID);
                            }
                            processedQuestions.Add(chosenQuestions[0].QuestionID);
                            HashSet<Guid> newLimitationSources;
                            HashSet<Int32> newFailedAnswers2 = failedAnswers;
                            if (newFailedAnswers != null)
                            {
                                newFailedAnswers2 = new HashSet<int>(failedAnswers);
                                newFailedAnswers2.UnionWith(newFailedAnswers);
                            }
                            MappingRuleResults eMR = ApplyNomenclatureMappingRulesToWindowSetRecurse(windowSet,
                                answerUnmapped, reallyThisIsTheOnlySpin, settings, questionLevel, worker, ref localStates, chosenGroup, chosenQuestions[0],
                                pastFinalMapped, newFailedAnswers2, out newLimitationSources, limitations, ref updateLayoutQuestionList, skipLayoutQuestionChangeLim, finalizedQuestions, processedQuestions, forAssessment);
                            processedQuestions.Remove(chosenQuestions[0].QuestionID);
                            if (reallyThisIsTheOnlySpin)
                            {
                                finalizedQuestions.Remove(chosenQuestions[0].QuestionID);
                            }
                            Boolean stopSearching = false;
                            switch (eMR)
                            {
                                case MappingRuleResults.Cancelled:
                                    return (MappingRuleResults.Cancelled);
                                case MappingRuleResults.OtherFailure:
                                    // For an assessment, partial applications are merged rather
                                    // than replaced, so states keep the best result found on any
                                    // branch.
                                    if (reallyThisIsTheOnlySpin || forAssessment)
                                    {
                                        if (forAssessment)
                                        {
                                            states = MergeStates(states, localStates);
                                        }
                                        else
                                        {
                                            states = localStates;//important since changes propagate back up
                                        }
                                        return (MappingRuleResults.OtherFailure);
                                    }
                                    break;
                                case MappingRuleResults.Success:
                                    if (!avoidableFailure)
                                    {
                                        states = localStates;//important since changes propagate back up
                                        return (MappingRuleResults.OtherFailure);
                                    }
                                    else if (hardLimitations != null)
                                    {
                                        states = localStates;//important since changes propagate back up
                                        return (MappingRuleResults.UnavoidableLimitation);
                                    }
                                    else
                                    {
                                        states = localStates;//important since changes propagate back up
                                        return (MappingRuleResults.Success);
                                    }
                                case MappingRuleResults.AvoidableLimitation:
                                    //Only consider it an avoidable failure if the failure isn't based on a dependency of this question, or it would recurse into
                                    //infinite loop.
                                    if (!newLimitationSources.Contains(chosenQuestions[0].QuestionID))
                                    {
                                        limitationSources = newLimitationSources;
                                        result = MappingRuleResults.AvoidableLimitation;
                                        stopSearching = true;
                                    }
                                    break;
                                case MappingRuleResults.UnavoidableLimitation:
                                    if (avoidableFailure)
                                    {
                                        states = localStates;//important since changes propagate back up
                                        return (MappingRuleResults.UnavoidableLimitation);
                                    }
                                    else
                                    {
                                        return (MappingRuleResults.OtherFailure);
                                    }
                            }
                            if (stopSearching)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            //reset answers to their original value, but only if we're not assessment.
            if (!forAssessment)
            {
                for (int i = 0; i < chosenQuestions.Count; i++)
                {
                    ApplyAnswer(chosenWindows[i], questionLevel, chosenGroup, chosenQuestions[i], currentAnswers[i]);
                }
                // Grille changes affect geometry only after a redraw and a grille re-apply, so the
                // revert needs both, the same as when the answer was set.
                if (chosenQuestions[0].QuestionID == NomenclatureApplicationSettings.GRILLE_TYPE_QUESTION_ID ||
                    chosenQuestions[0].QuestionID == NomenclatureApplicationSettings.GRILLE_PATTERN_QUESTION_ID)
                {
                    windowSet.ParentWindowGroup.DrawMe();
                    windowSet.ParentWindowGroup.GrilleEngine.ApplyGrilles();
                }
            }

            return (result);
        }

        /// <summary>
        /// Merges per cell, taking the stronger state: Impossible is replaced by anything, and
        /// Possible is upgraded only to Applied. Applied is never downgraded.
        /// </summary>
        private static MappingRuleStates[,] MergeStates(MappingRuleStates[,] currentState, MappingRuleStates[,] newState)
        {
            MappingRuleStates[,] ret = (MappingRuleStates[,])currentState.Clone();
            for (int answer = 0; answer < newState.GetLength(0); answer++)
            {
                for (int layout = 0; layout < newState.GetLength(1); layout++)
                {
                    if (ret[answer, layout] == MappingRuleStates.Impossible)
                    {
                        ret[answer, layout] = newState[answer, layout];
                    }
                    else if (ret[answer, layout] == MappingRuleStates.Possible && newState[answer, layout] == MappingRuleStates.Applied)
                    {
                        ret[answer, layout] = MappingRuleStates.Applied;
                    }
                }
            }
            return (ret);
        }

        /// <summary>
        /// Every mapped answer row, except indexes in answersToIgnore, needs at least one window in
        /// Applied state. An empty states array returns true.
        /// </summary>
        private static Boolean AreAllAnswersApplied(MappingRuleStates[,] states, HashSet<Int32> answersToIgnore)
        {
            for (int i = 0; i < states.GetLength(0); i++)
            {
                if (!answersToIgnore.Contains(i))
                {
                    Boolean foundWindow = false;
                    for (int j = 0; j < states.GetLength(1); j++)
                    {
                        if (states[i, j] == MappingRuleStates.Applied)
                        {
                            foundWindow = true;
                            break;
                        }
                    }
                    if (!foundWindow)
                    {
                        return (false);
                    }
                }
            }
            return (true);
        }

        /// <summary>
        /// Windows are pushed onto a stack, so the last window in the set is visited first.
        /// Subunits are walked only at window level. When no window question remains, the search
        /// moves on to the wrapping level once, with the previous position reset.
        /// </summary>
        private static Boolean FindNextQuestion(AWindowset windowSet, Boolean answerUnmapped, NomenclatureApplicationSettings settings,
            ref QAPairQuestionLevel questionLevel, ref QuestionGroup prevGroup, ref Question prevQuestion,
            out QuestionGroup chosenGroup, out List<Question> chosenQuestions, out List<AWindow> chosenWindows)
        {
            chosenGroup = null;
            chosenQuestions = new List<Question>();
            chosenWindows = new List<AWindow>();

            Stack<AWindow> defaultStack = new Stack<AWindow>();
            foreach (AWindow window in windowSet.Windows)
            {
                defaultStack.Push(window);
            }

            while (defaultStack.Count != 0)
            {
                AWindow currWindow = defaultStack.Pop();
                if (questionLevel == QAPairQuestionLevel.Window)
                {
                    foreach (AWindow tempWindow in currWindow.SubUnits)
                    {
                        defaultStack.Push(tempWindow);
                    }
                }

                QuestionGroupList theseQuestionGroups = (questionLevel == QAPairQuestionLevel.Wrapping) ? currWindow.ParentWrapping.QuestionGroups : currWindow.QuestionGroups;
                FindNextQuestion(currWindow, theseQuestionGroups, answerUnmapped,
                    settings, questionLevel, prevGroup, prevQuestion, ref chosenGroup, chosenQuestions, chosenWindows);
            }

            //Go to the wrappings if we can't apply any more window questions.
            if (chosenQuestions.Count == 0 && questionLevel == QAPairQuestionLevel.Window)
            {
                questionLevel = QAPairQuestionLevel.Wrapping;
                prevGroup = null;
                prevQuestion = null;
                FindNextQuestion(windowSet, answerUnmapped, settings, ref questionLevel, ref prevGroup, ref prevQuestion, out chosenGroup, out chosenQuestions, out chosenWindows);
            }

            return (chosenQuestions.Count != 0);
        }

        /// <summary>
        /// Find the next unapplied nomenclature question in the window in question.  Do not traverse subunits.
        /// If the same group contains multiple, collects the list of all available in ascending order.
        /// If the same question contains multiple unassessed options, sorts the option list in e.g. alphabetical order.
        /// </summary>
        /// <param name="oW"></param>
        /// <param name="prevGroup"></param>
        /// <returns></returns>
        private static void FindNextQuestion(AWindow window, QuestionGroupList questionGroups, Boolean answerUnmapped, NomenclatureApplicationSettings settings,
            QAPairQuestionLevel questionLevel, QuestionGroup prevGroup, Question prevQuestion, ref QuestionGroup chosenGroup,
            List<Question> chosenQuestions, List<AWindow> chosenWindows)
        {
            if (questionLevel == QAPairQuestionLevel.Wrapping)
            {
                foreach (QuestionGroup oQG in questionGroups)
                {
                    if (!FindNextQuestion(window, oQG, answerUnmapped, settings, questionLevel,
                        prevGroup, prevQuestion, ref chosenGroup, chosenQuestions, chosenWindows))
                    {
                        break;
                    }
                }
            }
            else
            {
                //Items with negative group order are hidden and therefore shouldn't have anything in them worth matching.
                //This isn't practically quantifiable to the point of needing an assay.
                int grillesGroupOrder = settings.GrillesGroupOrder;
                Boolean goFurther = true;
                if (prevGroup == null || prevGroup.GroupOrder <= grillesGroupOrder)
                {
                    //Try to find anything later on before the grilles would appear
                    foreach (QuestionGroup oQG in questionGroups)
                    {
                        if (oQG.GroupOrder <= grillesGroupOrder)
                        {
                            goFurther = FindNextQuestion(window, oQG, answerUnmapped, settings, questionLevel,
                                prevGroup, prevQuestion, ref chosenGroup, chosenQuestions, chosenWindows);
                            if (!goFurther)
                            {
                                break;
                            }
                        }
                    }
                    //Check the grilles in between.. Note this is made unnecessarily annoying because the grille group ID is 0, same as the other QAs!
                    if (goFurther)
                    {
                        QuestionGroup grilleGroup = GenerateGrillesGroup(window, settings);
                        if (grilleGroup != null)
                        {
                            goFurther = FindNextQuestion(window, grilleGroup, answerUnmapped, settings, questionLevel,
                                prevGroup, prevQuestion, ref chosenGroup, chosenQuestions, chosenWindows);
                        }
                    }
                }
                if (goFurther)
                {
                    //See what's left.
                    foreach (QuestionGroup oQG in questionGroups)
                    {
                        if (oQG.GroupOrder > grillesGroupOrder)
                        {
                            goFurther = FindNextQuestion(window, oQG, answerUnmapped, settings, questionLevel,
                                prevGroup, prevQuestion, ref chosenGroup, chosenQuestions, chosenWindows);
                            if (!goFurther)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the caller should stop scanning, either because a question was taken
        /// or because the group is past the limit. Returns true to continue. Questions with the
        /// same order across windows are collected together so they are answered as one.
        /// </summary>
        private static Boolean FindNextQuestion(AWindow window, QuestionGroup oG, Boolean answerUnmapped, NomenclatureApplicationSettings settings,
            QAPairQuestionLevel questionLevel, QuestionGroup prevGroup, Question prevQuestion, ref QuestionGroup chosenGroup,
            List<Question> chosenQuestions, List<AWindow> chosenWindows)
        {
            //Find the lowest available Question.
            int maxGroupOrder = int.MaxValue;
            int maxQuestionOrder = int.MaxValue;
            if (!answerUnmapped)
            {
                maxGroupOrder = settings.MaxMappedGroupOrders[questionLevel];
                maxQuestionOrder = settings.MaxMappedQuestionOrders[questionLevel];
            }
            // Groups that sort before the previous position were already handled, so they are
            // skipped while the scan continues.
            int prevComparison = CompareGroupOrder(oG, prevGroup);
            if (prevComparison < 0)
            {
                return (true);
            }
            if (oG.GroupOrder > maxGroupOrder)
            {
                return (false);
            }
            int chosenComparison = CompareGroupOrder(oG, chosenGroup);
            if (chosenGroup != null && chosenComparison > 0)
            {
                return (false);
            }
            foreach (Question question in oG.Questions)
            {
                if (prevComparison == 0 && CompareQuestionOrder(question, prevQuestion) <= 0)
                {
                    //Skip questions already chosen or pre-chosen.
                    continue;
                }
                if (chosenComparison == 0 && CompareQuestionOrder(chosenQuestions[0], question) < 0)
                {
                    //Skip questions with a higher sort order than the other questions that we're taking.
                    continue;
                }
                if (oG.GroupOrder == maxGroupOrder && question.QuestionOrder > maxQuestionOrder)
                {
                    break;
                }

                // Hidden questions still count when common logic hid them, because rules may need
                // to set them.
                if (!question.Visible && question.CommonLogicValue != CommonLogicValues.Hide)
                {
                    continue;
                }
                if (!question.IsMultiChoice())
                {
                    continue;
                }
                if (question.Locked && question.CommonLocked != CommonLock.Unlocked)
                {
                    continue;
                }
                if (!answerUnmapped && !settings.MappedQuestionIDs.Contains(question.QuestionID))
                {
                    continue;
                }

                //Hooray, we can use this question
                if (chosenQuestions.Count != 0 && CompareQuestionOrder(chosenQuestions[0], question) != 0)
                {
                    chosenQuestions.Clear();
                    chosenWindows.Clear();
                }
                chosenGroup = oG;
                chosenQuestions.Add(question);
                chosenWindows.Add(window);
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Generate a question group that represents the grille selections.
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        private static QuestionGroup GenerateGrillesGroup(AWindow window, NomenclatureApplicationSettings settings)
        {
            // Use group/question IDs that will not occur elsewhere to serve as identifiers for the grille questions.
            if (window.IsSubUnit || !BusinessLogicQandA.AreGrillesVisible(window))
            {
                return (null);
            }
            GrilleQuestionGroup grilleGroup = window.GrilleQuestionGroup;
            GrilleQuestion grilleType = grilleGroup.GrilleTypeQuestion;
            GrilleQuestion grillePattern = grilleGroup.GrillePatternQuestion;

            QuestionGroup group = new QuestionGroup(grilleGroup.Name)
            {
                BackendName = grilleGroup.BackendName,
                GroupOrder = (grilleGroup.GroupOrder == 0 ? int.MaxValue : grilleGroup.GroupOrder),
                ID = NomenclatureApplicationSettings.GRILLES_GROUP_ID,
            };
            Question question;

            question = new Question(grilleType.DisplayName, QuestionTypes.Standard, grilleType.Visible, true, true)
            {
                BackendName = grilleType.BackendName,
                QuestionID = NomenclatureApplicationSettings.GRILLE_TYPE_QUESTION_ID,
                QuestionOrder = int.MinValue,
            };

            group.Questions.Add(question);

            foreach (AGrilleApp grilleApp in window.AllGrilleApps)
            {
                Answer answer = new Answer(grilleApp.DisplayName, grilleApp.Visible, grilleApp.GAI) { ID = settings.GetAnswerIDForGAI(grilleApp.GAI), Order = grilleApp.Order };
                answer.BackendName = grilleApp.GAI.ToString();
                question.Answers.Add(answer);
                if (window.Grilleapp != null && window.Grilleapp.GAI == grilleApp.GAI)
                {
                    question.SetCurrentAnswerAndAnsweredBy(answer, AnsweredBy.NomenclatureMatch);
                }
            }

            if (window.Grilleapp != null && window.Grilleapp.Questions.Count != 0)
            {
                group.Questions.AddRange(window.Grilleapp.Questions);
            }

            question = new Question(grillePattern.DisplayName, QuestionTypes.Standard, grillePattern.Visible, true, true)
            {
                BackendName = grillePattern.BackendName,
                QuestionID = NomenclatureApplicationSettings.GRILLE_PATTERN_QUESTION_ID,
                QuestionOrder = int.MaxValue,
            };

            group.Questions.Add(question);

            foreach (AGrillePattern grillePatternObj in window.AllGrillePatterns)
            {
                Answer answer = new Answer(grillePatternObj.DisplayName, grillePatternObj.Visible, grillePatternObj.GPI){ ID=settings.GetAnswerIDForGPI(grillePatternObj.GPI), Order=grillePatternObj.Order };
                answer.BackendName = grillePatternObj.GPI.ToString();
                question.Answers.Add(answer);
                if (window.Grillepattern != null && window.Grillepattern.GPI == grillePatternObj.GPI)
                {
                    question.SetCurrentAnswerAndAnsweredBy(answer, AnsweredBy.NomenclatureMatch);
                }
            }

            return (group);
        }

        /// <summary>
        /// Builds the possible and visible answers for each chosen question, and the combined list of possible answers.
        /// </summary>
        /// <param name="oChosenQuestions"></param>
        /// <param name="oAnswerIDsForRules">Possible answers specific to rules.
        /// Exclude blank answers, default answers, and all others from what shows up in dropdown.</param>
        /// <param name="aoPossibleAnswersPerWindow"></param>
        /// <param name="allPossibleAnswers"></param>
        private static void BuildPossibleAnswers(List<Question> oChosenQuestions, HashSet<Guid> oAnswerIDsForRules, out AnswerList[] aoPossibleAnswersPerWindow,
            out AnswerList[] aoVisibleAnswersPerWindow, out AnswerList oAllPossibleAnswers)
        {
            //For each question, build a list of possible answers & visible answers.  Then fuse together all lists of possible answers into one big one.
            aoPossibleAnswersPerWindow = new AnswerList[oChosenQuestions.Count];
            aoVisibleAnswersPerWindow = new AnswerList[oChosenQuestions.Count];
            oAllPossibleAnswers = new AnswerList();
            for (int i = 0; i < oChosenQuestions.Count; i++)
            {
                Question question = oChosenQuestions[i];
                Boolean defaultSorted = false;
                AnswerList visibleAnswers = new AnswerList(question.Answers.Count);
                foreach (Answer answer in question.Answers)
                {
                    if (!answer.Visible || answer.IsBlankAnswer())
                    {
                        continue;
                    }
                    // Only the first default answer goes to the front. Later answers that also
                    // report as default keep their place.
                    if (!defaultSorted && answer.IsDefaultAnswer(question.DefaultAnswer, question.QuestionType))
                    {
                        defaultSorted = true;
                        visibleAnswers.Insert(0, answer);
                        continue;
                    }
                    visibleAnswers.Add(answer);
                }
                aoVisibleAnswersPerWindow[i] = visibleAnswers;

                AnswerList possibleAnswers;
                if (oAnswerIDsForRules == null)
                {
                    possibleAnswers = visibleAnswers;
                }
                else
                {
                    possibleAnswers = new AnswerList(visibleAnswers.Count);
                    foreach (Answer answer in aoVisibleAnswersPerWindow[i])
                    {
                        if (oAnswerIDsForRules.Contains(answer.ID))
                        {
                            possibleAnswers.Add(answer);
                        }
                    }

                }

                aoPossibleAnswersPerWindow[i] = possibleAnswers;

                // The combined list starts as the first window's possibles. Other windows add only
                // backend names not seen yet, placed in their answer order.
                if (oAllPossibleAnswers.Count == 0)
                {
                    oAllPossibleAnswers.AddRange(possibleAnswers);
                }
                else
                {
                    foreach (Answer answer in possibleAnswers)
                    {
                        if (oAllPossibleAnswers[answer.BackendName] == null)
                        {
                            oAllPossibleAnswers.InsertInOrder(answer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Apply the specified question/answer to the window.
        /// </summary>
        /// <param name="window">The window</param>
        /// <param name="level">Nomenclature level of the question/answer</param>
        /// <param name="group">Group. If grille, can be null.</param>
        /// <param name="question">Question</param>
        /// <param name="answer">Answer</param>
        private static void ApplyAnswer(AWindow window, QAPairQuestionLevel level, QuestionGroup group, Question question, Answer answer)
        {
            if (answer == null)
            {
                return;
            }

            if (level == QAPairQuestionLevel.Wrapping)
            {
                if (question.CurrentAnswer != answer && window.ParentWrapping != null)
                {
                    window.ParentWrapping.TrackQuestionChange(question, answer, AnsweredBy.NomenclatureMatch);
                }
            }
            else if (level == QAPairQuestionLevel.Window)
            {
                if (group.ID == NomenclatureApplicationSettings.GRILLES_GROUP_ID)
                {
                    if (question.QuestionID == NomenclatureApplicationSettings.GRILLE_TYPE_QUESTION_ID)
                    {
                        // Synthetic grille answers carry the GAI or GPI in FloatValue, the same id
                        // that their BackendName holds as text.
                        int gai = Convert.ToInt32(answer.FloatValue);
                        if (window.Grilleapp == null || window.Grilleapp.GAI != gai)
                        {
                            window.GrilleEngine.ApplyGrilleAppToWindow(window, window.AllGrilleApps.FindByGAI(gai));
                        }
                    }
                    else if (question.QuestionID == NomenclatureApplicationSettings.GRILLE_PATTERN_QUESTION_ID)
                    {
                        int gpi = Convert.ToInt32(answer.FloatValue);
                        if (window.Grillepattern == null || window.Grillepattern.GPI != gpi)
                        {
                            window.GrilleEngine.ApplyGrillePatternToWindow(window, window.AllGrillePatterns.FindByGPI(gpi));
                        }
                    }
                    else if (question.CurrentAnswer != answer && window.Grilleapp != null)
                    {
                        window.Grilleapp.TrackQuestionChange(question, answer, AnsweredBy.NomenclatureMatch);
                    }
                }
                else
                {
                    if (question.CurrentAnswer != answer)
                    {
                        window.TrackQuestionChange(question, answer, AnsweredBy.NomenclatureMatch);
                    }
                }
            }
        }

        /// <summary>
        /// Compare the group orders of the two QuestionGroups.  If they're the same, compares the backend names.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        private static int CompareGroupOrder(QuestionGroup left, QuestionGroup right)
        {
            if (left == null && right == null)
            {
                return (0);
            }
            if (left == null)
            {
                return (-1);
            }
            if (right == null)
            {
                return (1);
            }
            int result = left.GroupOrder.CompareTo(right.GroupOrder);
            if (result == 0)
            {
                result = left.BackendName.CompareTo(right.BackendName);
            }
            return (result);
        }

        /// <summary>
        /// Compare the question orders of the two Questions.  If they're the same, compares the backend names.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        private static int CompareQuestionOrder(Question left, Question right)
        {
            if (left == null && right == null)
            {
                return (0);
            }
            if (left == null)
            {
                return (-1);
            }
            if (right == null)
            {
                return (1);
            }
            int result = left.QuestionOrder.CompareTo(right.QuestionOrder);
            if (result == 0)
            {
                result = left.BackendName.CompareTo(right.BackendName);
            }
            return (result);
        }

        /// <summary>
        /// Evaluates the current mapping rule state of each question against every window in the window list.
        /// </summary>
        /// <param name="window">Window set to check states against.</param>
        /// <param name="answers">Array of rule answers.</param>
        /// <param name="states">Returns MAPPING_RULE_IMPOSSIBLE, MAPPING_RULE_POSSIBLE, or MAPPING_RULE_APPLIED
        /// for each combination of rule answers/window, sized length(rules.size(), windows.size()).</param>
        private static List<int> CheckNomenclatureRuleState(AWindowset windowSet, QAPairList answers, MappingRuleStates[,] states, Boolean stopOnFirstFailure)
        {
            List<int> failedAnswerIndexes = null;
            for (int i = 0; i < windowSet.Windows.Count; i++)
            {
                AWindow window = windowSet.Windows[i];
                for (int j = 0; j < answers.Count; j++)
                {
                    // Only a transition from possible or applied to impossible counts as a new
                    // failure. Cells that were impossible before are not reported again.
                    MappingRuleStates originalState = states[j, i];
                    states[j, i] = CheckNomenclatureRuleWindowAnswerState(window, answers[j]);
                    if (originalState != MappingRuleStates.Impossible && states[j, i] == MappingRuleStates.Impossible)
                    {
                        if (failedAnswerIndexes == null)
                        {
                            failedAnswerIndexes = new List<int>();
                        }
                        failedAnswerIndexes.Add(j);
                        if (stopOnFirstFailure)
                        {
                            return (failedAnswerIndexes);
                        }
                    }
                }
            }
            return (failedAnswerIndexes);
        }

        /// <summary>
        /// Sets desiredness based on whether the window answers the given rule's answers.
        /// </summary>
        /// <param name="window">Window.</param>
        /// <param name="answer">Nomenclature answer.</param>
        /// <returns>MAPPING_RULE_APPLIED if window has the answer applied, MAPPING_RULE_POSSIBLE if the window doesn't have the answer applied but could, and
        /// MAPPING_RULE_IMPOSSIBLE if the window never can apply that answer.</returns>
        private static MappingRuleStates CheckNomenclatureRuleWindowAnswerState(AWindow window, QAPair answer)
        {
            //check single window
            MappingRuleStates? result;
            if (answer.QuestionLevel == QAPairQuestionLevel.Wrapping)
            {
                result = CheckNomenclatureRuleWindowAnswerState(window.ParentWrapping.QuestionGroups, answer);
            }
            else if (answer.QuestionLevel == QAPairQuestionLevel.GrilleTypes)
            {
                result = MappingRuleStates.Impossible;
                int gai = Convert.ToInt32(answer.AnswerBackendName);
                if (window.Grilleapp != null && window.Grilleapp.GAI == gai)
                {
                    result = MappingRuleStates.Applied;
                }
                else if (BusinessLogicQandA.AreGrillesVisible(window) && window.GrilleQuestionGroup.GrilleTypeQuestion.Visible)
                {
                    AGrilleApp grilleapp = window.AllGrilleApps.FindByGAI(gai);
                    if (grilleapp != null && grilleapp.Visible)
                    {
                        result = MappingRuleStates.Possible;
                    }
                }
            }
            else if (answer.QuestionLevel == QAPairQuestionLevel.Grilles)
            {
                result = MappingRuleStates.Impossible;
                int gpi = Convert.ToInt32(answer.AnswerBackendName);
                if (window.Grillepattern != null && window.Grillepattern.GPI == gpi)
                {
                    result = MappingRuleStates.Applied;
                }
                else if (BusinessLogicQandA.AreGrillesVisible(window) && window.GrilleQuestionGroup.GrillePatternQuestion.Visible)
                {
                    AGrillePattern patternpp = window.AllGrillePatterns.FindByGPI(gpi);
                    if (patternpp != null && patternpp.Visible)
                    {
                        result = MappingRuleStates.Possible;
                    }
                }
            }
            else
            {
                result = CheckNomenclatureRuleWindowAnswerState(window.QuestionGroups, answer);
                // A null result means the question is absent from this window, so the search moves
                // on to subunits. The first subunit that is not impossible decides the result.
                if (result == null)
                {
                    result = MappingRuleStates.Impossible;
                    foreach (AWindow oSubUnit in window.SubUnits)
                    {
                        result = CheckNomenclatureRuleWindowAnswerState(oSubUnit, answer);
                        if (result != MappingRuleStates.Impossible)
                        {
                            break;
                        }
                    }
                }
            }

            return (result == null ? MappingRuleStates.Impossible : (MappingRuleStates)result);
        }

        /// <summary>
        /// Sets desiredness based on whether the window group answers the given rule's answers.
        /// </summary>
        /// <param name="questionGroups">Window group.</param>
        /// <param name="answer">Nomenclature answer.</param>
        /// <returns>MAPPING_RULE_APPLIED if window has the answer applied, MAPPING_RULE_POSSIBLE if the window doesn't have the answer applied but could, and
        /// MAPPING_RULE_IMPOSSIBLE if the window never can apply that answer.  Returns null if the question is not identified in the window group.</returns>
        private static MappingRuleStates? CheckNomenclatureRuleWindowAnswerState(QuestionGroupList questionGroups, QAPair answer)
        {
            QuestionGroup foundGroup;
            Question foundQuestion;
            Answer foundAnswer;
            if (answer.FindInList(questionGroups, out foundGroup, out foundQuestion, out foundAnswer))
            {
                // Hidden questions stay usable when common logic hid them. Otherwise a hidden
                // question or a hidden answer makes the rule impossible.
                if (!foundQuestion.Visible && foundQuestion.CommonLogicValue != CommonLogicValues.Hide)
                {
                    return (MappingRuleStates.Impossible);
                }
                if (!foundAnswer.Visible)
                {
                    return (MappingRuleStates.Impossible);
                }

                if (foundQuestion.CurrentAnswer == foundAnswer)
                {
                    return (MappingRuleStates.Applied);
                }
                return (MappingRuleStates.Possible);
            }

            return (null);
        }

        #region GetNomenclatureSearchResults methods

        public static NomenclatureSearchResultList GetNomenclatureSearchResults(MultiBrandDataAccess dataAccessDictionary, AWindowGroup nomenclatureWG, int chosenBrandID, Boolean searchWithoutCriteria, NomenclatureRoles role)
        {
            int[] brandIDs = GetRandomizedBrandOrder(dataAccessDictionary);

            if (nomenclatureWG == null || nomenclatureWG.WindowSets.Count == 0 || nomenclatureWG.WindowSets[0].Windows.Count == 0)
            {
                return (null);
            }

            NomenclatureQuestionClass inclusionNomenclatureQuestionClass;
            switch (role)
            {
                case NomenclatureRoles.ProductSelectionDefaults:
                    inclusionNomenclatureQuestionClass = NomenclatureQuestionClass.ProductSearchApplied;
                    break;
                case NomenclatureRoles.Applied:
                    inclusionNomenclatureQuestionClass = NomenclatureQuestionClass.Product;
                    break;
                default:
                    // Only these two roles have a search question class. Any other role throws.
                    throw new ArgumentException();
            }

            QAPairList selectedNomenclatureAnswers = GetNomenclatureAnswers(nomenclatureWG, role, inclusionNomenclatureQuestionClass);
            if (selectedNomenclatureAnswers.Count == 0 && !searchWithoutCriteria)
            {
                return (null);
            }

            NomenclatureVersion nomenclatureVersion = nomenclatureWG.DataAccess.GetEffectiveNomenclatureVersion(nomenclatureWG.WindowSets[0].WSID);
            if (nomenclatureVersion == null) return (null);

            var searchResults = new NomenclatureSearchResultList();
            foreach (int targetBrandID in brandIDs)
            {
                if (chosenBrandID >= 0 && targetBrandID != chosenBrandID)
                    continue;

                if (targetBrandID != nomenclatureWG.DataAccess.CurrentBrandID && dataAccessDictionary.All.ContainsKey(targetBrandID))
                {
                    var brandDA = dataAccessDictionary.All[targetBrandID];
                    if (brandDA.IsNomenclatureBrand) continue;
                    int iNomeVersionID = brandDA.GetNomenclatureVersionID(nomenclatureVersion);
                    if (iNomeVersionID > 0)
                    {
                        searchResults.AddRange(brandDA.RunNomenclatureSearch(iNomeVersionID, selectedNomenclatureAnswers));
                    }
                }
            }

            return (searchResults);
        }

        /// <summary>
        /// Get a randomized order of the brand ID's so that when displaying units the brands aren't always in the same order
        /// </summary>
        /// <param name="dataAccessDictionary"></param>
        /// <returns></returns>
        public static int[] GetRandomizedBrandOrder(MultiBrandDataAccess dataAccessDictionary)
        {
            if (m_aRandomizedBrandIDs != null)
            {
                //Check to see if the number of data access items is the same, if not then re-generate the ID list
                foreach (var oDataAccess in dataAccessDictionary.ProductSelectionBrands)
                {
                    if (Array.IndexOf(m_aRandomizedBrandIDs, oDataAccess.CurrentBrandID) < 0)
                    {
                        m_aRandomizedBrandIDs = null;
                        break;
                    }
                }
            }

            if (m_aRandomizedBrandIDs == null)
            {
                //If there is no randomized brand list OR there are a different number of brands to the DataAccess items then recreate the  randomized ID list
                m_aRandomizedBrandIDs = new int[dataAccessDictionary.ProductSelectionBrands.Count];
                var lstBrandIDs = new List<int>(dataAccessDictionary.ProductSelectionBrands.Select(x => x.CurrentBrandID));
                var oRand = new Random();
                // Partial Fisher-Yates draw: each slot takes a random remaining ID, and the last
                // slot takes the single ID left. The order is cached in a static field until a
                // product selection brand is missing from it.
                for (var i = 0; i < m_aRandomizedBrandIDs.Length - 1; i++)
                {
                    int iRandomIndex = oRand.Next(lstBrandIDs.Count);
                    m_aRandomizedBrandIDs[i] = lstBrandIDs[iRandomIndex];
                    lstBrandIDs.RemoveAt(iRandomIndex);
                }

                m_aRandomizedBrandIDs[m_aRandomizedBrandIDs.Length - 1] = lstBrandIDs[0];
            }

            return (m_aRandomizedBrandIDs);
        }

        /// <summary>
        /// Validates a nomenclature search result by building the unit and applying the nomenclature to it.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="nomenclatureWG"></param>
        /// <param name="worker"></param>
        /// <param name="failedNomenclatureAnswers">The nomenclature-matching answers that could not be applied.</param>
        /// <param name="failedDimensions">The dimensions that could not be applied.</param>
        /// <param name="failedFeatureSearch">Whether the nomenclature did not satisfy a feature search (if applicable).</param>
        /// <returns></returns>
        public static AWindowGroup ValidateNomenclatureSearchResult(NomenclatureSearchResult result, AWindowGroup nomenclatureWG,
            IAppDataAccess brandDA, ConfiguratorAppObject appObject, BackgroundWorker worker, String featureSearchAnswer,
            GetNomenclatureSearchSettingsParams searchSettings, out QAPairList failedNomenclatureAnswers,
            out DimensionList failedDimensions, out LimitationList hardLimitations, out Boolean failedFeatureSearch)
        {
            failedNomenclatureAnswers = null;
            failedDimensions = null;
            hardLimitations = null;
            failedFeatureSearch = false;
            var oAFBL = new AddFormBusinessLogic(new MultiBrandDataAccess(brandDA), appObject, true);
            var oBLLQ = new BusinessLogicLayoutQuestions(appObject, false);
            Dictionary<Guid, HashSet<Guid>> fixedQuestions = null;
            Dictionary<Guid, HashSet<Guid>> impliedQuestions = new Dictionary<Guid, HashSet<Guid>>();
            UpdateLayoutQuestionList validatingLayoutQuestions = new UpdateLayoutQuestionList();
            // Each pass tries the next layout that DetermineNextLayout suggests. The loop ends on
            // a match, when no layouts remain, or after one pass when only the default layout is
            // validated.
            do
            {
                //Create the windowset
                AWindowset newWindowSet = oAFBL.RetrieveChosenWindowsetObject(result.WindowSetID, result.BrandID, null, false, false);
                if (newWindowSet == null)
                {
                    throw new Exception("Windowset could not be created");
                }

                //If this is the first iteration, create fixed question guide.
                if (fixedQuestions == null)
                {
                    // Fixed questions are computed only once from the first built window set, and
                    // later layout passes reuse them.
                    oBLLQ.ApplyRequiredAnswersForSearchResult(nomenclatureWG, newWindowSet, ref fixedQuestions, NomenclatureRoles.ProductSelectionDefaults);
                }


                oBLLQ.SetAnswersForUpdatedLayout(newWindowSet, validatingLayoutQuestions, null, true, fixedQuestions);
                UpdateLayoutQuestionList newValidatingLayoutQuestions = oBLLQ.DetermineNextLayout(newWindowSet, fixedQuestions, impliedQuestions);

                Boolean bFeatureSearchMatch = ValidateNomenclatureFeatureSearchLayout(newWindowSet, featureSearchAnswer);

                UpdateLayoutQuestionList requestedLayoutQuestionList;
                AWindowGroup mockFirstWindowGroup = ValidateNomenclatureSearchResultForLayout(nomenclatureWG, newWindowSet, oAFBL, worker, bFeatureSearchMatch, featureSearchAnswer,
                    out failedNomenclatureAnswers, out failedDimensions, out hardLimitations, out requestedLayoutQuestionList, out failedFeatureSearch);

                //The first attempt failed and the user suggested an alternative layout - we need to check if it's feasible
                if (mockFirstWindowGroup == null && requestedLayoutQuestionList != null)
                {
                    var mockSecondWindowSet = oAFBL.RetrieveChosenWindowsetObject(result.WindowSetID, result.BrandID, null, false, false);

                    //Let's figure out which questions are fixed and which are implied, so that we can mark them as non-adjustable.
                    oBLLQ.SetAnswersForUpdatedLayout(mockSecondWindowSet, requestedLayoutQuestionList, newWindowSet, false, fixedQuestions);
                    bFeatureSearchMatch = ValidateNomenclatureFeatureSearchLayout(newWindowSet, featureSearchAnswer);
                    mockFirstWindowGroup = ValidateNomenclatureSearchResultForLayout(nomenclatureWG, mockSecondWindowSet, oAFBL, worker, bFeatureSearchMatch, featureSearchAnswer,
                    out failedNomenclatureAnswers, out failedDimensions, out hardLimitations, out requestedLayoutQuestionList, out failedFeatureSearch);
                }

                if (mockFirstWindowGroup != null)
                {
                    return (mockFirstWindowGroup);
                }

                validatingLayoutQuestions = newValidatingLayoutQuestions;
                //Loop until we've exhausted all options or... until forever: the restricted window set/grill/pattern test doesn't respect layout options.
                //Also: realistically, if an option is otherwise fixed, it won't be changed based on layout option recommendations within mappingRules
                //(which are also few and far between).
            } while (validatingLayoutQuestions.Count != 0 && !searchSettings.ValidateAgainstDefaultLayoutOnly);

            return (null);
        }

        private static AWindowGroup ValidateNomenclatureSearchResultForLayout(AWindowGroup nomenclatureWG, AWindowset newWindowSet,
            AddFormBusinessLogic oAFBL, BackgroundWorker worker, Boolean bFeatureSearchMatch, String featureSearchAnswer,
            out QAPairList failedNomenclatureAnswers, out DimensionList failedDimensions, out LimitationList hardLimitations,
            out UpdateLayoutQuestionList requestedLayout, out Boolean failedFeatureSearch)
        {
            failedNomenclatureAnswers = null;
            failedDimensions = null;
            hardLimitations = null;
            requestedLayout = null;
            failedFeatureSearch = false;

            var nomenclatureDA = newWindowSet.DataAccess;
            var mockFirstWindowGroup = nomenclatureWG;

            Boolean bDEC;
            oAFBL.RunLogicForWindowSetAdd(out bDEC, ref mockFirstWindowGroup, newWindowSet, EUnitType.Custom, null, Guid.Empty, null);
            //IMPORTANT! if we set to 0 here the unit always gets into limitation state, so
            //we set it to one because after search we load in anyway and can bump it up to front end rules afterwards.
            mockFirstWindowGroup.Quantity = 1;

            if (worker != null && worker.CancellationPending)
            {
                return (null);
            }
            oAFBL.PerformMullValidation(mockFirstWindowGroup, newWindowSet);

            int numberSpecialOrderUnitsSelected = 0;
            int numberDECDealerSpecialOrderTypeApplied = 0;
            nomenclatureDA.ApplyWindowAndGrillePreference(mockFirstWindowGroup, ref numberSpecialOrderUnitsSelected, ref numberDECDealerSpecialOrderTypeApplied, false);

            if (worker != null && worker.CancellationPending)
            {
                return (null);
            }

            mockFirstWindowGroup.CalcMullWindowGroups(true);
            if (worker != null && worker.CancellationPending)
            {
                return (null);
            }

            // A feature search that matched no layout text can still match the question and answer
            // text. Without either match the result is rejected.
            if (!bFeatureSearchMatch && !ValidateNomenclatureFeatureSearchQA(newWindowSet, featureSearchAnswer))
            {
                failedFeatureSearch = true;
                return (null);
            }

            if (ApplyNomenclature(nomenclatureWG, mockFirstWindowGroup, true, out failedNomenclatureAnswers, out failedDimensions, out hardLimitations, ref requestedLayout, false, worker,
                    null, NomenclatureRoles.ProductSelectionDefaults, null, true, null, false))
            {
                return (mockFirstWindowGroup);
            }
            return (null);
        }

        /// <summary>
        /// Clones the data access objects for each brand ID in the nomenclature search results list.
        /// </summary>
        /// <param name="results"></param>
        /// <param name="brandToOriginalDA"></param>
        /// <param name="brandToClonedDA"></param>
        public static void CloneDataAccessForNomenclatureSearch(NomenclatureSearchResultList results, Dictionary<int, IAppDataAccess> brandToOriginalDA, Dictionary<int, IAppDataAccess> brandToClonedDA)
        {
            foreach (var oSearchResult in results)
            {
                int iBrandID = oSearchResult.BrandID;
                IAppDataAccess brandClonedDA;
                IAppDataAccess brandDA;

                if (!brandToClonedDA.TryGetValue(iBrandID, out brandClonedDA)
                    && brandToOriginalDA.TryGetValue(iBrandID, out brandDA))
                {
                    brandDA.LoadBrandConfigurationFile();
                    brandClonedDA = (IAppDataAccess)brandDA.Clone();
                    brandToClonedDA.Add(iBrandID, brandClonedDA);
                }
            }
        }
        #endregion

        public static Dictionary<QAPair, NomenclatureMappingRuleList> GetSelectedAnswersToMappingRules(AWindowGroup nomenclatureWG, IAppDataAccess brandDA, QAPairList selectedNomenclatureAnswers, NomenclatureRoles role, NomenclatureQuestionClass inclusionNomenclatureQuestionClass)
        {
            if (selectedNomenclatureAnswers == null)
            {
                selectedNomenclatureAnswers = GetNomenclatureAnswers(nomenclatureWG, role, inclusionNomenclatureQuestionClass);
            }

            if (selectedNomenclatureAnswers.Count == 0)
            {
                return (new Dictionary<QAPair, NomenclatureMappingRuleList>(0));
            }

            var nomenclatureDA = nomenclatureWG.DataAccess;
            NomenclatureVersion nomenclatureVersion = nomenclatureDA.GetEffectiveNomenclatureVersion(nomenclatureWG.WindowSets[0].WSID);
            if (nomenclatureVersion == null) return (null);
            int nomenVersionID = brandDA.GetNomenclatureVersionID(nomenclatureVersion);
            // A version id of 0 means the brand has no mapping for this nomenclature version. A
            // null result tells callers the mapping could not be read.
            if (nomenVersionID == 0)
            {
                return (null);
            }
            Dictionary<QAPair, NomenclatureMappingRuleList> allDicSetToRulesForUnit = brandDA.GetAllNomenclatureMappingRulesPerNomenclatureAnswer(nomenVersionID);
            Dictionary<QAPair, NomenclatureMappingRuleList> selectedAnswersToRules = new Dictionary<QAPair, NomenclatureMappingRuleList>(selectedNomenclatureAnswers.Count);
            foreach (QAPair chosenAnswer in selectedNomenclatureAnswers)
            {
                NomenclatureMappingRuleList rules;
                if (!allDicSetToRulesForUnit.TryGetValue(chosenAnswer, out rules))
                {
                    rules = new NomenclatureMappingRuleList(0);
                }
                else
                {
                    foreach (NomenclatureMappingRule rule in rules)
                    {
                        //Hack because the group backend names can actually change, causing clamping of the groups in window set to break.
                        rule.NomenclatureAnswer.GroupBackendName = chosenAnswer.GroupBackendName;
                        rule.NomenclatureAnswer.QuestionBackendName = chosenAnswer.QuestionBackendName;
                        rule.NomenclatureAnswer.AnswerBackendName = chosenAnswer.AnswerBackendName;
                    }
                }
                selectedAnswersToRules.Add(chosenAnswer, rules);
            }
            return (selectedAnswersToRules);
        }

        public static AWindowGroup CreateNomenclatureWindowGroup(IAppDataAccess nomenclatureDataAccess, AWindowGroup origWG, AddFormBusinessLogic AFBL, int nomenclatureID, NomenclatureRoles role, out GlobalChangeResult? globalChangeResult)
        {
            globalChangeResult = null;

            //Create a new window group for the considered nomenclature and do an
            //instantaneous nomenclature update - matching all valid unit
            //nomenclature answer pairs between the current brand and nomenclature brand.
            var nomeclatureWG = AddFormBusinessLogic.GetNewWindowGroupFromExistingGroup(nomenclatureDataAccess, origWG);
            UpdateNomenclatureAnswers(origWG, nomeclatureWG, AFBL, nomenclatureID, role, null);
            if (nomeclatureWG.WindowSets.Count == 0 || nomeclatureWG.WindowSets[0].Windows.Count == 0)
            {
                globalChangeResult = GlobalChangeResult.NoCorrespondingWindowSet;
                // No matching window set means no nomenclature unit. The caller gets null and
                // NoCorrespondingWindowSet.
                nomeclatureWG = null;
            }

            return (nomeclatureWG);
        }

        public static ProductMatchDisplayProperties GetProductMatchDisplayProperties(AWindowGroup oWG, IAppDataAccess oBrandDA, int iWSID)
        {
            var oParameters = new GetProductMatchDisplayPropertiesParams(oWG, new ProductMatchDisplayProperties());

            if (oWG != null)
            {
                oParameters.WSID = oWG.WindowSets[0].WSID;
                oWG.LibraryObject.GetProductMatchDisplayProperties(oParameters);
            }
            else
            {
                oParameters.WSID = iWSID;
                ((AVSALibrary)oBrandDA.GetLibrary()).GetProductMatchDisplayProperties(oParameters);
            }
            return oParameters.ProductMatchDisplayProperties;
        }

        private static Boolean ValidateNomenclatureFeatureSearchLayout(AWindowset oWS, String featureSearchAnswer)
        {
            if (!String.IsNullOrEmpty(featureSearchAnswer))
            {
                if (FeatureSearchMatch(oWS.DisplayName, featureSearchAnswer))
                {
                    return true;
                }
                foreach (Question question in oWS.LayoutQuestions)
                {
                    if (question.Visible)
                    {
                        if (FeatureSearchMatch(question.DisplayName, featureSearchAnswer))
                        {
                            return true;
                        }
                        foreach (Answer answer in question.Answers)
                        {
                            if (answer.Visible && !String.IsNullOrEmpty(answer.DisplayName) && FeatureSearchMatch(answer.DisplayName, featureSearchAnswer))
                            {
                                return true;
                            }
                        }
                    }
                }
                return (false);
            }
            return (true);
        }

        private static Boolean ValidateNomenclatureFeatureSearchQA(AWindowset oWS, String featureSearchAnswer)
        {
            // Only the first window is checked, and the method returns inside the loop. Subunits
            // are reached only when the window set has no windows.
            foreach (AWindow oW in oWS.Windows)
            {
                return (ValidateNomenclatureFeatureSearchQA(oW, featureSearchAnswer));
            }
            foreach (AWindow oSW in oWS.SubUnits.GetAllSubUnits())
            {
                return (ValidateNomenclatureFeatureSearchQA(oSW, featureSearchAnswer));
            }
            return (false);//Just default if the windowset doesn't have window to check for feature search
        }

        private static Boolean ValidateNomenclatureFeatureSearchQA(AWindow oW, String featureSearchAnswer)
        {
            foreach (QuestionGroup group in oW.QuestionGroups)
            {
                foreach (Question question in group.Questions)
                {
                    if (question.Visible)
                    {
                        if (FeatureSearchMatch(question.DisplayName, featureSearchAnswer))
                        {
                            return true;
                        }
                        foreach (Answer answer in question.Answers)
                        {
                            if (answer.Visible && !String.IsNullOrEmpty(answer.DisplayName) && FeatureSearchMatch(answer.DisplayName, featureSearchAnswer))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            foreach (QuestionGroup group in oW.ParentWrapping.QuestionGroups)
            {
                foreach (Question question in group.Questions)
                {
                    if (question.Visible)
                    {
                        if (FeatureSearchMatch(question.DisplayName, featureSearchAnswer))
                        {
                            return true;
                        }
                        foreach (Answer answer in question.Answers)
                        {
                            if (answer.Visible && !String.IsNullOrEmpty(answer.DisplayName) && FeatureSearchMatch(answer.DisplayName, featureSearchAnswer))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            if (oW.GrilleQuestionGroup.Visible)
            {
                if (oW.GrilleQuestionGroup.GrilleTypeQuestion.Visible)
                {
                    if (FeatureSearchMatch(oW.GrilleQuestionGroup.GrilleTypeQuestion.DisplayName, featureSearchAnswer))
                    {
                        return true;
                    }
                }
            }
            foreach (AGrilleApp grilleApp in BusinessLogicQandA.GetVisibleGrilleAppList(oW.AllGrilleApps))
            {
                if (FeatureSearchMatch(grilleApp.DisplayName, featureSearchAnswer))
                {
                    return true;
                }
            }
            //Look for subwindow matches as well.
            foreach (AWindow subWindow in oW.SubUnits.GetAllSubUnits())
            {
                if (ValidateNomenclatureFeatureSearchQA(subWindow, featureSearchAnswer))
                {
                    return true;
                }
            }
            return (false);
        }

        private static Boolean FeatureSearchMatch(String searchValue, String compareValue)
        {
            // The search text is a case-insensitive substring of the display text under the
            // current culture. An empty search value always matches.
            return (searchValue.IndexOf(compareValue, StringComparison.CurrentCultureIgnoreCase) > -1);
        }

        #endregion
    }
}
