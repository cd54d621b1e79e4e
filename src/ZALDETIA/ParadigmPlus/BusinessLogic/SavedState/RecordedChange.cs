/*
 * Records one configurator-session change as a value that can be stored and later replayed into a
 * new session. Each static factory sets Action plus only the fields that action needs. Live
 * objects such as questions, answers, window sets and mulling sites are turned into positional
 * indexes within the lists the caller passes in. When one of them cannot be located, or the
 * question class is one of the excluded ones, DisallowRestore is set so callers can tell the
 * change may not be replayable. LoadRecordedChangeInfo renders a change as a one-line text summary
 * whose fields depend on the Action. The instance is saved in a versioned binary layout that must
 * be read back in exactly the order it is written, with later-version fields read only when the
 * stored version allows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.ParadigmPlus.BusinessLogic.SavedState
{
    /// <summary>
    /// Informs initialization of a new LineItemMaster (and configurator session) of an initial change that should be "replayed" <para />
    /// during construction (typically after default layout questions are answered)
    /// </summary>
    public class RecordedChange : AWTSWebServicesCommonBinarySerialization
    {
        /// <summary>
        /// Format version written by GetBinarySerialization. LoadBinarySerialization rejects
        /// anything newer, reads the ProductListSelection block only from version 2, and reads
        /// FavoriteId only from version 3. Appending a field therefore needs this raised and a
        /// matching version guard added in the reader.
        /// </summary>
        protected const short _binarySerializeVersion = 3;

        /// <summary>
        /// Indicates a change that cannot be restored to a new session. <para />
        /// In that situation we wnat to signal to the calling method that we could not apply all saved changes
        /// </summary>
        public bool DisallowRestore
        {
            get;
            // The factories set this when they construct the change, and the helper methods can
            // later set it to true. None of them sets it back to false, so once one step flags the
            // change it stays flagged.
            private set;
        }

        /// <summary>
        /// Selects which of the other fields carry data. Fields the action does not use keep their
        /// defaults (0 or null), and they are still written out by GetBinarySerialization.
        /// </summary>
        public RecordedActions Action { get; private set; }
        /// <summary>
        /// Zero-based position of the applied answer within the availableAnswers sequence given to
        /// ApplyMultichoiceAnswer. It stays 0 when no match is found, so check DisallowRestore
        /// before relying on it.
        /// </summary>
        public int AnswerIndex { get; private set; }
        /// <summary>
        /// Shared by several actions: the typed answer for ApplyTextAnswer, the new line item Guid
        /// string for FinishAndCopy, and the invariant-culture quantity for ChangeQty.
        /// </summary>
        public string AnswerFreeText { get; private set; }
        /// <summary>
        /// Zero-based position in the flattened order produced by
        /// QuestionSectionInformation.EnumerateQuestions. For a breakout sub-question it is the
        /// position of the parent question that holds it.
        /// </summary>
        public int QuestionIndex { get; private set; }
        /// <summary>
        /// 0 marks an ordinary question; otherwise it is DiffersBreakoutIndex + 1, so sub-question
        /// index 2 is stored as 3.
        /// </summary>
        public int QuestionDiffersBreakout { get; private set; }
        /// <summary>
        /// A null value survives serialization because a separate HasBreakoutMode bit is written; a
        /// single bit could not tell null from false.
        /// </summary>
        public bool? BreakoutMode { get; private set; }
        /// <summary>
        /// Zero-based position of a window set in its group's WindowSets list, set by SetUnit, or
        /// the index passed directly to ChangeUnitSelection.
        /// </summary>
        public int UnitIndex { get; private set; }
        /// <summary>
        /// Source of truth for this set of indexes is the list of MullingSite from ConfigurationProductsResult.AvailableMullingSites
        /// </summary>
        public int[] MullingSiteIndexes { get; private set; }
        /// <summary>
        /// WindowSetId and BrandId are filled only by TryInitiateSessionFromWindowSetID.
        /// </summary>
        public int WindowSetId { get; private set; }
        public int BrandId { get; private set; }

        /// <summary>
        /// Action-specific text: free data for Custom, a bool string ("True"/"False") for
        /// FinishMullingSubsession and CopyAndMullUnit, the integer enum value for
        /// ChangeUnitSelection, and a pipe-separated triple for TryInitiateSessionFromWindowSetID.
        /// </summary>
        public string CustomChange { get; private set; }

        /// <summary>
        /// May be null
        /// </summary>
        public ProductListSelectionParameters ProductListSelection { get; private set; }

        /// <summary>
        /// May be null
        /// </summary>
        public string QuestionText { get; set; }

        /// <summary>
        /// May be null
        /// </summary>
        public string AnswerText { get; set; }

        /// <summary>
        /// May be null
        /// </summary>
        public int? FavoriteId { get; set; }


        /// <summary>
        /// Private, so code outside the class creates changes only through the static factory
        /// methods below.
        /// </summary>
        private RecordedChange()
        {

        }

        #region Contructors

        public static RecordedChange ApplyMultichoiceAnswer(List<QuestionSectionInformation> availableSections, QuestionInformation changedQuestion, IEnumerable<AnswerTag> availableAnswers, AnswerTag appliedAnswer)
        {
            // QuestionText and AnswerText are not part of the binary layout. After a save and load
            // they are null, and the summary from LoadRecordedChangeInfo prints them as empty.
            RecordedChange change = new RecordedChange { Action = RecordedActions.ApplyMultichoiceAnswer, AnswerText = appliedAnswer.AnswerText, QuestionText = changedQuestion.QuestionText };
            // Can set DisallowRestore for an excluded question class or for a question not found
            // in availableSections.
            SetQuestion(change, availableSections, changedQuestion);

            bool answerFound = false;
            int curAnswerIndex = 0;
            // Matches by web Guid identifier, not by reference, and an empty Guid on either side
            // never matches. The loop does not break, so with duplicate Guids the last match wins:
            // matches at positions 1 and 4 leave AnswerIndex at 4.
            foreach (var availableAnswer in availableAnswers)
            {
                var availableAnswerGuid = availableAnswer.GetWebGuidIdentifier();
                var appliedAnswerGuid = appliedAnswer.GetWebGuidIdentifier();
                if (availableAnswerGuid != Guid.Empty && appliedAnswerGuid != Guid.Empty && availableAnswerGuid == appliedAnswerGuid)
                {
                    change.AnswerIndex = curAnswerIndex;
                    answerFound = true;
                }
                curAnswerIndex++;
            }
            
            // Without a usable match AnswerIndex would still point at the first answer, so the
            // change is flagged instead.
            if (!answerFound)
            {
                change.DisallowRestore = true;
            }
            
            return change;
        }

        public static RecordedChange ApplyTextAnswer(List<QuestionSectionInformation> availableSections, QuestionInformation changedQuestion, string appliedAnswer)
        {
            // The same text goes into AnswerText for the summary and into AnswerFreeText, which is
            // the one of the two that GetBinarySerialization writes.
            RecordedChange change = new RecordedChange { Action = RecordedActions.ApplyTextAnswer, AnswerText = appliedAnswer, AnswerFreeText = appliedAnswer, QuestionText = changedQuestion.QuestionText };
            SetQuestion(change, availableSections, changedQuestion);
            return change;
        }

        public static RecordedChange SetQuestionBreakoutMode(List<QuestionSectionInformation> availableSections, QuestionInformation changedQuestion, bool? breakoutMode)
        {
            // BreakoutMode may be null here, and the serialized form keeps null distinct from
            // false.
            RecordedChange change = new RecordedChange { Action = RecordedActions.SetQuestionBreakoutMode, BreakoutMode = breakoutMode, QuestionText = changedQuestion.QuestionText };
            SetQuestion(change, availableSections, changedQuestion);
            return change;
        }

        /// <summary>
        /// Distinction between this and ProductListSelect.SelectFromSelectionChanges is a combination of unstructured/structured data and the fact that flow of control for this change takes place 
        /// in the UI layer as opposed to being driven by user actions as in ProductListSelect.SelectFromSelectionChanges
        /// </summary>
        public static RecordedChange Custom(string customData, bool disallowRestore)
        {
            // The payload is opaque to this class, so the caller decides whether it can be
            // restored.
            return new RecordedChange { Action = RecordedActions.Custom, CustomChange = customData, DisallowRestore = disallowRestore };
        }

        /// <summary>
        /// </summary>
        /// <param name="lineItemMasterID">the new LineItemMaster for the new LineItemMaster.UniquePermanentIdentifier</param>
        public static RecordedChange FinishAndCopy(Guid lineItemMasterID)
        {
            // The Guid is kept as its default hyphenated string form in AnswerFreeText, and the
            // change is marked restorable.
            return new RecordedChange { Action = RecordedActions.FinishAndCopy, AnswerFreeText = lineItemMasterID.ToString(), DisallowRestore = false};
        }

        public static RecordedChange FinishAndNew()
        {
            return new RecordedChange { Action = RecordedActions.FinishAndNew, DisallowRestore = false };
        }

        public static RecordedChange FinishAndNext()
        {
            // Unlike FinishAndNew and FinishAndCopy, this action is always marked not restorable.
            return new RecordedChange { Action = RecordedActions.FinishAndNext, DisallowRestore = true };
        }

        public static RecordedChange TrySetQuantity(float quantity)
        {
            // Invariant culture keeps '.' as the decimal separator, so 2.5 is stored as "2.5"
            // whatever the server's locale is.
            return new RecordedChange { Action = RecordedActions.ChangeQty, AnswerFreeText = quantity.ToString(CultureInfo.InvariantCulture), DisallowRestore = false };
        }

        public static RecordedChange StartProductSelectionForMullUnit(List<MullingSite> availableMullingSites, List<MullingSite> selectedSites)
        {
            RecordedChange change = new RecordedChange { Action = RecordedActions.StartProductSelectionForMullUnit };
            // Selected sites not present in availableMullingSites are left out of the index array,
            // and the change is flagged.
            SetMullingSites(change, availableMullingSites, selectedSites);
            return change;
        }

        public static RecordedChange FinishMullingSubsession(bool autoSelectNewlyAddedUnits, List<int> stackingPointIndexes)
        {
            // Here MullingSiteIndexes holds the caller's stacking point indexes as given, not
            // positions looked up in a mulling site list. A null list stays null, and the bool is
            // stored as "True" or "False".
            return new RecordedChange { Action = RecordedActions.FinishMullingSubsession, CustomChange = autoSelectNewlyAddedUnits.ToString(), MullingSiteIndexes = stackingPointIndexes == null ? null : stackingPointIndexes.ToArray() };
        }

        public static RecordedChange CopyAndMullUnit(AWindowGroup windowGroup, AWindowset windowsetToCopy, List<MullingSite> availableMullingSites, List<MullingSite> selectedSites, bool autoSelectNewlyAddedUnits)
        {
            RecordedChange change = new RecordedChange { Action = RecordedActions.CopyAndMullUnit };
            SetMullingSites(change, availableMullingSites, selectedSites);
            // Either SetMullingSites or SetUnit can set DisallowRestore, and neither clears it, so
            // a failure in either keeps the change flagged.
            SetUnit(change, windowGroup, windowsetToCopy);
            change.CustomChange = autoSelectNewlyAddedUnits.ToString();
            return change;
        }

        public static RecordedChange DeleteUnit(AWindowGroup windowGroup, AWindowset windowsetToDelete)
        {
            RecordedChange change = new RecordedChange { Action = RecordedActions.DeleteUnit };
            // A window set not in the group leaves UnitIndex at 0 and flags the change.
            SetUnit(change, windowGroup, windowsetToDelete);
            return change;
        }

        public static RecordedChange ChangeUnitSelection(int unitIndex, SelectionChangeType changeType)
        {
            // The enum is stored as its integer value in text, so a member with value 2 becomes
            // "2".
            return new RecordedChange {
                Action = RecordedActions.ChangeUnitSelection,
                UnitIndex = unitIndex,
                CustomChange = Convert.ToInt32(changeType).ToString()
            };
        }

        public static RecordedChange TryInitiateSessionFromWindowSetID(int brandId, int windowSetId, InitiateSessionFromWindowSetWhenToEnterConfigurationMode whenToEnterConfigurationMode, bool autoDefaultLayoutQuestions, int? numberWide)
        {
            RecordedChange returnValue = new RecordedChange();
            returnValue.Action = RecordedActions.TryInitiateSessionFromWindowSetID;
            returnValue.BrandId = brandId;
            returnValue.WindowSetId = windowSetId;
            // Packs three values separated by '|': the enum as an integer, numberWide or an empty
            // string when it is null, and the bool. Mode value 1 with numberWide 3 and true gives
            // "1|3|True"; with a null numberWide it gives "1||True".
            returnValue.CustomChange = Convert.ToInt32(whenToEnterConfigurationMode).ToString() + "|" + (numberWide.HasValue ? numberWide.Value.ToString() : string.Empty) + "|" + autoDefaultLayoutQuestions.ToString();
            return returnValue;
        }

        /// <summary>
        /// Does not expect any data to be lost. Simply store everything
        /// </summary>
        public static RecordedChange ApplyNewProductListTile(ProductListSelectionParameters selectionParameters)
        {
            // When the parameters object is not null, it is written through its own
            // GetBinarySerialization.
            return new RecordedChange { Action = RecordedActions.ApplyNewProductListTile, ProductListSelection = selectionParameters };
        }

        public static RecordedChange ConvertFavoriteToWindowGroup(int favoriteId)
        {
            // Only FavoriteId is set; it is written after a presence flag, in the version 3 block.
            return new RecordedChange { Action = RecordedActions.ConvertFavoriteToWindowGroup, FavoriteId = favoriteId };
        }


        #endregion

        /// <summary>
        /// Loads the recorded change information data.
        /// </summary>
        /// <param name="recordEntry">The record entry.</param>
        /// <returns></returns>
        public static string LoadRecordedChangeInfo(RecordedChange recordEntry)
        {
            // Actions without a case fall to the default branch and return an empty string.
            string returnValue = string.Empty;
            string mullingsiteIndex = null;

            if (recordEntry.MullingSiteIndexes != null)
            {
                // Joins the indexes as comma-separated text, so {0, 3} becomes "0,3". When the
                // array is null this stays null, which string.Format prints as empty.
                mullingsiteIndex = string.Join( ",", recordEntry.MullingSiteIndexes);
            }
            switch (recordEntry.Action)
            {
                case RecordedActions.ApplyMultichoiceAnswer:
                    returnValue = string.Format(" Action: {0}, Question: {1}, Answer: {2}, AnswerIndex: {3} ", recordEntry.Action.ToString(), recordEntry.QuestionText, recordEntry.AnswerText, recordEntry.AnswerIndex);
                    break;
                case RecordedActions.ApplyTextAnswer:
                    returnValue = string.Format(" Action: {0}, Question: {1}, Answer: {2} ", recordEntry.Action.ToString(), recordEntry.QuestionText, recordEntry.AnswerText);
                    break;
                case RecordedActions.SetQuestionBreakoutMode:
                    returnValue = string.Format(" Action: {0}, Question: {1}, BreakoutMode: {2} ", recordEntry.Action.ToString(), recordEntry.QuestionText, recordEntry.BreakoutMode);
                    break;
                case RecordedActions.StartProductSelectionForMullUnit:
                    returnValue = string.Format(" Action: {0}, MullingSiteIndexes: {1} ", recordEntry.Action.ToString(), mullingsiteIndex);
                    break;
                case RecordedActions.TryInitiateSessionFromWindowSetID:
                    returnValue = string.Format(" Action: {0}, BrandId: {1}, WindowSetId: {2}, CustomChange: {3} ", recordEntry.Action.ToString(), recordEntry.BrandId, recordEntry.WindowSetId, recordEntry.CustomChange);
                    break;
                case RecordedActions.FinishMullingSubsession:
                    returnValue = string.Format(" Action: {0}, CustomChange: {1}, MullingSiteIndexes: {2} ", recordEntry.Action.ToString(), recordEntry.CustomChange, mullingsiteIndex);
                    break;
                case RecordedActions.Custom:
                    returnValue = string.Format(" Action: {0}, CustomChange: {1} ", recordEntry.Action.ToString(), recordEntry.CustomChange);
                    break;
                case RecordedActions.ChangeQty:
                    returnValue = string.Format(" Action: {0}, Quantity: {1} ", recordEntry.Action.ToString(), recordEntry.AnswerFreeText);
                    break;
                case RecordedActions.FinishAndCopy:
                    returnValue = string.Format(" Action: {0}, New LineItemMasterId: {1} ", recordEntry.Action.ToString(), recordEntry.AnswerFreeText);
                    break;
                case RecordedActions.ApplyNewProductListTile:
                    var tmpParams = recordEntry.ProductListSelection;
                    // Reads ProductListSelection members directly, so this branch needs
                    // ProductListSelection to be non-null.
                    returnValue = string.Format(" Action: {0}, NewProductListBackendName: {1}, NewProductListTileBackendName: {2}, NewProductListTileDisplayName: {3}, NewProductListTileBrandId: {4} NewProductListSearchText: {5}, NewSelectedAnswers: {6}", recordEntry.Action.ToString(), tmpParams.ProductListBackendName, tmpParams.ProductListTileBackendName, tmpParams.ProductListTileDisplayName, tmpParams.ProductListTileBrandID, tmpParams.ProductListSearchText, tmpParams.SelectedAnswers);
                    break;
                case RecordedActions.CopyAndMullUnit:
                    returnValue = string.Format(" Action: {0}, UnitIndex: {1}, CustomChange: {2}, MullingSiteIndexes: {3} ", recordEntry.Action.ToString(), recordEntry.UnitIndex, recordEntry.CustomChange, mullingsiteIndex);
                    break;
                case RecordedActions.DeleteUnit:
                // DeleteUnit and ChangeUnitSelection share one format; for DeleteUnit,
                // CustomChange is null and prints as empty.
                case RecordedActions.ChangeUnitSelection:
                    returnValue = string.Format(" Action: {0}, UnitIndex: {1}, CustomChange: {2} ", recordEntry.Action.ToString(), recordEntry.UnitIndex, recordEntry.CustomChange);
                    break;
                case RecordedActions.FinishAndNext:
                case RecordedActions.FinishAndNew:
                    returnValue = string.Format(" Action: {0}", recordEntry.Action.ToString());
                    break;
                case RecordedActions.ConvertFavoriteToWindowGroup:
                    // A FavoriteId without a value prints as an empty string, because
                    // Nullable<T>.ToString returns empty in that case.
                    returnValue = string.Format(" Action: {0}, FavoriteId: {1} ", recordEntry.Action.ToString(), recordEntry.FavoriteId.ToString());
                    break;
                default:
                    break;
            }

            return returnValue;
        }

        #region Utility methods

        private static void SetUnit(RecordedChange change, AWindowGroup windowGroup, AWindowset chosenWindowset)
        {
            // IndexOf uses the list's equality comparison. A window set that is not in the group
            // yields -1, which flags the change and leaves UnitIndex unchanged.
            int windowsetIndex = windowGroup.WindowSets.IndexOf(chosenWindowset);
            if (windowsetIndex < 0)
            {
                change.DisallowRestore = true;
            }
            else
            {
                change.UnitIndex = windowsetIndex;
            }
        }

        private static void SetMullingSites(RecordedChange change, List<MullingSite> availableMullingSites, List<MullingSite> selectedSites)
        {
            // The result follows the order of selectedSites, not of availableMullingSites.
            // Selected sites found at available positions 4 and then 1 give {4, 1}, and a missing
            // site between them is simply skipped.
            var indexes = new List<int>(selectedSites.Count);
            foreach (var selectedSite in selectedSites)
            {
                int idx = availableMullingSites.IndexOf(selectedSite);
                if (idx < 0)
                {
                    change.DisallowRestore = true;
                    continue;
                }
                indexes.Add(idx);
            }
            // The array is stored even when it is empty or partial, so a flagged change still
            // carries the sites that were found.
            change.MullingSiteIndexes = indexes.ToArray();
        }

        private static void SetQuestion(RecordedChange change, List<QuestionSectionInformation> availableSections, QuestionInformation changedQuestion)
        {
            // These question classes are flagged up front but are still searched for below, so the
            // indexes are filled whenever the question can be located.
            switch (changedQuestion.QuestionClass)
            {
                case QuestionClass.NotSet:
                case QuestionClass.WindowGrilleConnectionPoints:
                case QuestionClass.WindowAppliedImage:
                case QuestionClass.MyFavorite:
                case QuestionClass.ProductMatches:
                    change.DisallowRestore = true;
                    break;
            }

            bool questionFound = false;
            int curQuestionIndex = 0;

            if (!changedQuestion.IsDiffersBreakoutQuestion)
            {
                // We want the QuestionIndex to be 0-based.
                // We achieve this by setting the DiffersBreakout value to 1-based and pushing the 0-based value into the QuestionIndex
                change.QuestionDiffersBreakout = 0;

                // Counts each enumerated question until one has the same UniqueIdentifier; a match
                // on the third question gives QuestionIndex 2.
                foreach (var question in QuestionSectionInformation.EnumerateQuestions(availableSections))
                {
                    if (question.UniqueIdentifier == changedQuestion.UniqueIdentifier)
                    {
                        change.QuestionIndex = curQuestionIndex;
                        questionFound = true;
                        break;
                    }
                    curQuestionIndex++;
                }
            }
            else
            {
                change.QuestionDiffersBreakout = changedQuestion.DiffersBreakoutIndex + 1;
                // Looks for a parent question whose SubQuestions list holds the changed question
                // at exactly DiffersBreakoutIndex. Parents with a null or too-short list are
                // skipped but still counted, so the index stays aligned with the non-breakout
                // numbering.
                foreach (var question in QuestionSectionInformation.EnumerateQuestions(availableSections))
                {
                    if (question.SubQuestions != null && question.SubQuestions.Count > changedQuestion.DiffersBreakoutIndex
                        && question.SubQuestions[changedQuestion.DiffersBreakoutIndex].UniqueIdentifier == changedQuestion.UniqueIdentifier)
                    {
                        change.QuestionIndex = curQuestionIndex;
                        questionFound = true;
                        break;
                    }
                    curQuestionIndex++;
                }
            }
            
            // When no question matches, QuestionIndex remains 0 and could name the wrong question,
            // so the change is flagged.
            if (!questionFound)
            {
                change.DisallowRestore = true;
            }
        }

        #endregion

        #region Serialization
        /// <summary>
        /// Layout: the version, then the bit container holding three flags, then the fixed fields
        /// in this order, then the optional blocks, each led by a presence bool.
        /// LoadBinarySerialization must mirror this order exactly.
        /// </summary>
        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            short binarySerializeVersion = _binarySerializeVersion;
            writer.WriteOptimized(binarySerializeVersion);

            // The three flags travel in one container. BreakoutMode is written as false when it is
            // null, so only the HasBreakoutMode bit tells null from false.
            var bitContainer = CreateFENMEROBitContainerCollection(binarySerializeVersion);
            bitContainer["DisallowRestore"] = DisallowRestore;
            bitContainer["HasBreakoutMode"] = this.BreakoutMode.HasValue;
            bitContainer["BreakoutMode"] = this.BreakoutMode.HasValue && this.BreakoutMode.Value;
            bitContainer.GetBinarySerialization(writer);

            writer.WriteOptimized((int)this.Action);
            writer.WriteOptimized(this.AnswerIndex);
            writer.WriteOptimized(this.AnswerFreeText);
            writer.WriteOptimized(this.QuestionIndex); 
            writer.WriteOptimized(this.QuestionDiffersBreakout);
            writer.WriteOptimized(this.UnitIndex);

            // Written with the plain array Write and read back with ReadInt32Array, unlike the
            // optimized scalar fields around it.
            writer.Write(MullingSiteIndexes);

            writer.WriteOptimized(this.WindowSetId);
            writer.WriteOptimized(this.BrandId);
            writer.WriteOptimized(this.CustomChange);

            // Version 2 block: a presence bool, then the nested parameters when present.
            if (ProductListSelection != null)
            {
                writer.Write(true);
                ProductListSelection.GetBinarySerialization(writer);
            }
            else
            {
                writer.Write(false);
            }

            // Version 3 block: a presence bool, then the favorite id when present.
            if (FavoriteId != null)
            {
                writer.Write(true);
                writer.WriteOptimized(FavoriteId.Value);
            }
            else
            {
                writer.Write(false);
            }

            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            // Older versions are accepted and newer ones are rejected, so data written under
            // earlier versions stays readable after a version bump.
            short versionBeingRead = reader.ReadOptimizedInt16();
            if (versionBeingRead > _binarySerializeVersion)
            {
                throw new ApplicationException(SerializationReader.GetVersionMismatchMessage());
            }

            // Built from the same three names as in GetBinarySerialization, so the flags read back
            // line up with those written.
            var bitContainer = CreateFENMEROBitContainerCollection(versionBeingRead);
            bitContainer.LoadBinarySerialization(reader);
            this.DisallowRestore = bitContainer["DisallowRestore"];
            // When the HasBreakoutMode bit is clear, BreakoutMode stays null.
            if (bitContainer["HasBreakoutMode"])
            {
                this.BreakoutMode = bitContainer["BreakoutMode"];
            }

            this.Action = (RecordedActions)reader.ReadOptimizedInt32();
            this.AnswerIndex = reader.ReadOptimizedInt32();
            this.AnswerFreeText = reader.ReadOptimizedString();
            this.QuestionIndex = reader.ReadOptimizedInt32();
            this.QuestionDiffersBreakout = reader.ReadOptimizedInt32();
            this.UnitIndex = reader.ReadOptimizedInt32();
            this.MullingSiteIndexes = reader.ReadInt32Array();
            this.WindowSetId = reader.ReadOptimizedInt32();
            this.BrandId = reader.ReadOptimizedInt32();
            this.CustomChange = reader.ReadOptimizedString();

            // Version 1 data ends before this point, leaving ProductListSelection and FavoriteId
            // null.
            if (versionBeingRead >= 2)
            {
                if (reader.ReadBoolean())
                {
                    ProductListSelection = new ProductListSelectionParameters();
                    ProductListSelection.LoadBinarySerialization(reader);
                }
            }

            if (versionBeingRead >= 3)
            {
                if (reader.ReadBoolean())
                {
                    FavoriteId = reader.ReadOptimizedInt32();
                }
            }

            // Only a top-level load closes the reader; a nested load leaves it open for the
            // caller.
            if ( ! CalledFromParent)
            {
                reader.Close();
            }
        }

        private FENMEROBitContainerCollection CreateFENMEROBitContainerCollection(Int16 version)
        {
            // Returns the same three names in the same order for every version. The reader and the
            // writer both depend on this order, so any new flag name belongs after the existing
            // ones.
            List<string> names = new List<string> {"DisallowRestore", "HasBreakoutMode", "BreakoutMode"};
            return new FENMEROBitContainerCollection(names);
        }
        #endregion
    }
}
