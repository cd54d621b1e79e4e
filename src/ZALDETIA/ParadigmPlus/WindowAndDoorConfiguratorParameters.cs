using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.PerformanceData;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.I18N;
using Strings = ZALDETIA.ParadigmPlus.I18N.Strings;
using ZALDETIA.WindowAndDoorConfiguratorInterface;


namespace ZALDETIA.ParadigmPlus
{
    public partial class WindowAndDoorConfigurator : System.MarshalByRefObject, IWindowAndDoorConfigurator, CommonLibrary.ABTesting.IABTestConsumer
    {
        private InTreeList GetWindowsetsForTree(SqlConnection oConn)
        {
            InTreeList results = new InTreeList();

            // Only window sets with no object type, or type 0, are included. They are ordered by
            // tree and then fldOrder so that siblings come out in display order.
            const string sql = "SELECT WindowSetID, TreeID, DispName, fldOrder FROM WindowSets WHERE ObjectTypeID IS NULL OR ObjectTypeID = 0 ORDER BY TreeID, fldOrder";
            using (SqlCommand comm = new SqlCommand(sql, oConn))
            {
                using (SqlDataReader dr = comm.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        ImageOverlayTreeNode node = new ImageOverlayTreeNode();
                        node.ID = dr.GetInt32(0);
                        node.ParentTreeID = dr.GetInt32(1);
                        node.Name = dr.GetString(2);
                        node.TreeOrder = dr.GetInt32(3);
                        node.SetTreeType(InTreeTypes.WindowSet);
                        results.Add(node);
                    }
                }
            }
            return results;
        }

        public bool NewQuickProject(string multiParamsSerialized)
        {
            // The serialized overload always returns false and builds nothing.
            return false;
        }

        public bool NewQuickProject(ConfiguratorLineItemMasterParams multiParams)
        {
            var startTime = DateTime.Now;

            // Data access is created lazily from the user's security XML the first time a quick
            // project is built.
            if (m_dctDataAccess == null)
            {
                ParadigmPlusAppConfig appConfig = new ParadigmPlusAppConfig(m_oUser.SecurityXML);
                Data.IAppDataAccess da = InitializeDataAccess(false, false, false, null, appConfig);
                m_dctDataAccess = new BusinessLogic.MultiBrandDataAccess(da);
            }

            BusinessLogic.ConfigurationSession session = StartEditSession(multiParams.LineItemMaster, null, multiParams.BaseLIMObjectForNewLine, false, false, null);

            // A unit that fails the quote finish checks never opens Build More. The error is shown
            // and false is returned.
            string error = session.PassesFinishValidationChecks(BusinessLogic.FinishTypes.Quote);
            if (error != null)
            {
                MessageBox.Show(error);
                return false;
            }

            // Validate Build More
            BuildMoreParameters bmp = session.GetBuildMoreInfo();
            string validationMessages = string.Empty;
            if (!bmp.ValidateQuestions(out validationMessages))
            {
                MessageBox.Show(validationMessages, Strings.BuildMore);
                return false;
            }

            if (bmp.AllowBuildMore)
            {
                BuildMoreWindow wndw = new BuildMoreWindow(bmp, this.ApplicationObject, multiParams, session);

                if (wndw.ShowDialog() == true)
                {
                    // Only a confirmed dialog copies the generated line item masters back to the
                    // caller. A cancelled dialog still returns true, with the list unchanged.
                    multiParams.LineItemMasterList = session.Parameters.OutputLineItemMasters;

                    // Performance data is recorded only when the app object asks for it and a
                    // recorder is registered.
                    if (m_ConfigAppObject != null && m_ConfigAppObject.RecordPerformanceData && AddPerformanceDataStatic.AddPerformanceDataObject != null)
                    {
                        AddPerformanceDataStatic.AddPerformanceDataObject.InsertConfiguratorPerformanceRecordTimed(
                            startTime, DateTime.Now, TimedInfoOperation.BuildMoreNewQuickProject, true, ConfiguratorTypes.Unknown,
                            Windowset.GetIdentifierForWindowSetList(session.WindowGroup.WindowSets),
                            m_ConfigAppObject.ConfiguratorSessionID, UseUXConfigurator(),
                            session.WindowGroup.DataAccess.CurrentBrandID);
                    }
                }
            }
            else
            {
                MessageBox.Show(Strings.BuildMoreNotAllowed, Strings.BuildMore);
                return false;
            }
            return true;
        }

        public List<ProductListInfo> GetProductLists()
        {
            return BusinessLogicProductLists.GetProductLists(m_dctDataAccess);
        }

        public void LoadProductList(string productListBackendName, out BusinessLogic.MultiBrandProductListQuestionList questions, out BusinessLogic.MultiBrandProductListTileList tiles)
        {
            BusinessLogicProductLists.LoadProductList(m_dctDataAccess, productListBackendName, out questions, out tiles);
        }

        /// <summary>
        /// Applies the given global changes to the given line item master.
        /// </summary>
        /// <param name="Params">A string version of the GlobalChangesParameters.
        /// Must deserialize to GlobalChangesParameters.
        /// </param>
        /// <returns>True if all the changes were applied successfully; False if here was a catastrophic error.</returns>
        /// <remarks>
        /// ************************************
        /// IMPORTANT NOTICE!
        /// Don't update this function! Update ApplyGlobalChanges in WindowAndDoorConfigurator.cs in Paradigm+!!!
        /// ************************************
        /// </remarks>
        public bool ApplyGlobalChanges(ref string Params)
        {
            GlobalChangesParameters parameters = new GlobalChangesParameters(Params);
            bool results = ApplyGlobalChanges(parameters);
            // parameters is serialized back into Params, so the caller receives the results,
            // messages and updated LIM through the same reference argument.
            Params = parameters.GetSerialization();
            return results;
        }

        /// <summary>
        /// Applies the given global changes to the given line item master.
        /// </summary>
        /// <param name="parameters">The global changes settings for this application and results information.</param>
        /// <returns>True if all the changes were applied successfully; False if here was a catastrophic error.</returns>
        /// <remarks>
        /// ************************************
        /// IMPORTANT NOTICE!
        /// Don't update this function! Update ApplyGlobalChanges in WindowAndDoorConfigurator.cs in Paradigm+!!!
        /// ************************************
        /// </remarks>
        public virtual bool ApplyGlobalChanges(GlobalChangesParameters parameters)
        {
            // A product change follows its own path and skips everything below, including the PK
            // error XML toggle.
            if (parameters.IsProductChange)
            {
                return DoGlobalChangeToSimilarProduct(parameters);
            }

            clsLineItemMaster lim = parameters.LIM;
            List<Guid> lineIDs = parameters.LineIDs;

            bool success = false;

            try
            {
                // The PK error XML mode is turned on for the whole run and turned off in finally,
                // so it is reset even when an exception is thrown.
                ModfifyPkErrorXML(true);

                // Here we're converting back and forth.  I'd like to be able to programatically know that no changes were made and return right away,
                // but there's no way to do that currently because of other things that can happen.
                BusinessLogic.Convertor convertor = GetConvertor();
                BusinessLogic.ConvertLIMToWGParams conversionParameters = GetConversionParametersForGlobalChange(parameters);
                AWindowGroup wndGrp = convertor.ConvertLIMToWG(lim, conversionParameters);
                parameters.PKUpdateMessages = conversionParameters.PKUpdateMessages;
                if (conversionParameters.NewTopLevelMullWindowGroupIDs != null)
                {
                    // The conversion can reassign IDs to top-level mulling groups (ResetIDs), so
                    // the changes must target the new IDs. Without this step they would match no
                    // line.
                    lineIDs = conversionParameters.NewTopLevelMullWindowGroupIDs;
                }

                AWindowGroup replacementWindowGroup = null;
                // An assessment-only run on a line that already has a configuration gets a
                // replacement group loaded from its existing unit assessment.
                if (parameters.ForAssessment && !lim.HasAssessmentWithoutConfiguration())
                {
                    replacementWindowGroup = ConvertExistingLIMToWG(lim, false, TQWinAssessmentTypes.UnitAssessment, true);
                }
                else if (lim.HasAssessmentWithoutConfiguration())
                {
                    // Determine if the auto-build config is needed, and preset it if it is needed. This is needed so that any QTile changes get applied.
                    if (parameters.GlobalChanges.Any(x => x.IsProductSelection))
                    {
                        replacementWindowGroup = GetNewWindowGroup(lim);
                        replacementWindowGroup.Context = WindowGroupContexts.Auto;
                        // The new auto-context group copies the line item info from the converted
                        // group, so that info carries over when the brand changes.
                        replacementWindowGroup.CopyLineItemInfoOnBrandChange(wndGrp);
                    }
                }

                int? baseItemId = null;
                if (lim.TouchQuote != null)
                {
                    // When there is no touch quote, baseItemId stays null.
                    baseItemId = lim.TouchQuote.ProductId;
                }

                bool allApplied, anyChanges;
                BusinessLogic.GlobalChangesWindowGroupResult gcGrpRes = BusinessLogicGlobalChanges.ApplyGlobalChangesToWindowGroup(
                    wndGrp, parameters.UnansweredStopType, parameters.GlobalChanges, parameters.DoSideEffects, lineIDs, false, out allApplied, out anyChanges,
                    parameters.Results, null, false, wndGrp.ParadigmPlusAppConfig.ApplyGlobalChangesToInvisibleQandA, ref replacementWindowGroup,
                    AnsweredBy.PerformPostConfigAutomaticProcesses, m_dctDataAccess, wndGrp.ParadigmPlusAppConfig, this.ApplicationObject, m_ConfigAppObject, baseItemId);
                success = gcGrpRes.Success;

                parameters.MadeAnyChanges = anyChanges;
                parameters.WasSuccessful = allApplied;

                if (parameters.DoSideEffects)
                {
                    // This is just in case when we add a global changes we forget to check to see if a record
                    // was created about it.
                    foreach (GlobalChange gc in parameters.GlobalChanges)
                    {
                        // The reason we're checking to see if a result was created is that we may not have been able to change the answer
                        // because there is no post-answered question for the given global change, and therefore no result was created for it in applying.
                        if (!gc.TriedToApplyGlobalChange && parameters.Results != null)
                        {
                            parameters.Results.AddGlobalChangeResult(gc.Name, gc.ReplacementValue, GlobalChangeResult.UnableToFindPostAnsweredGlobalChange, string.Empty, string.Empty, false);
                        }
                    }
                }

                if (gcGrpRes.Success && parameters.DoSideEffects)
                {
                    // Convert back
                    AWindowGroup useGroup = wndGrp;
                    AWindowGroup preClone = null;
                    bool forMullPostClone = false;

                    // Assessment lines are converted back through an auto-built unit so that the
                    // window values are restored.
                    if (parameters.ForAssessment || lim.HasAssessmentWithoutConfiguration())
                    {
                        // Auto Configure to get it back to normal and put the window values back.
                        if (replacementWindowGroup == null)
                        {
                            replacementWindowGroup = BusinessLogicNomenclature.PerformAutoBuild(parameters.LIM, wndGrp, m_dctDataAccess, bScreensRequired, NumericDisplayParameters,
                                bSpecialOrderUnit, m_ConfigAppObject);
                        }
                        // If the auto-build also returns null, the original group is converted
                        // with the mulling post-clone flag set in place of a pre-clone.
                        if (replacementWindowGroup == null)
                        {
                            forMullPostClone = true;
                        }
                        else
                        {
                            // lim.TouchQuote is dereferenced here without a null check. This
                            // branch assumes any assessment line carries a touch quote.
                            if (lim.TouchQuote.ProductId > 0)
                            {
                                // While this seems odd, its not.  We are converting from parameters.LIM's touch quote backendname and baseitemid into
                                // whatever the touch quote backend name and baseitemid is now.  Hence, we start with the input lim's settings...
                                useGroup = gcGrpRes.ProductChanged ? replacementWindowGroup : wndGrp;

                                // Instead of mucking with the autoconfigured group's answer values, we'll create a 2nd, clone it in so
                                // Answer values are the same, but they come from different data access, and then use that one to
                                // convert back to the line item master form.  This is because sometimes there are different questions
                                // in the touch quote that the higher level unit has so we need to make sure everything is transferred over
                                WindowGroupCloneSnapshot snapShot = useGroup.GetSnapshotForClone();
                                // The data access is cloned so the snapshot's answers are bound to
                                // a separate data access. Questions that exist only on the touch
                                // quote then still transfer during conversion back.
                                var cloneDataAccess = (ZALDETIA.ParadigmPlus.Data.IAppDataAccess)((ICloneable)useGroup.DataAccess).Clone();
                                AWindowGroup ac = (AWindowGroup)cloneDataAccess.GetWindowGroupStandardObject();
                                ac.ApplySnapshotForClone(snapShot);

                                preClone = ac;
                                // The snapshot does not restore BaseNumber, so it is copied across
                                // by hand.
                                preClone.BaseNumber = useGroup.BaseNumber;
                            }
                            else
                            {
                                // ...Otherwise, the lim's base item and backendname are the master unit's and we start with the new touch quote.
                                useGroup = replacementWindowGroup;
                                // With no product id, the original group acts as the pre-clone
                                // source and the new touch quote drives the conversion.
                                preClone = wndGrp;
                            }
                        }
                    }

                    // The existing line is rewritten only when every change succeeded and side
                    // effects were requested. A preview run leaves parameters.LIM untouched.
                    parameters.LIM = ConvertWGToLIMForExistingLine(lim, useGroup, false, true, false, true, parameters.DoUpdateLinesLogic,
                        parameters.DoUpdateLinesLogic, true, InitialConfigurationMethods.Unknown, false, preClone, forMullPostClone);
                    parameters.LineIDs = lineIDs;

                    // The quote-level approval flag changes only when the group asks for a change,
                    // so NoChange never clears an earlier setting.
                    if (useGroup.ForceQuoteSpecialOrderApproval != QuoteSpecialOrderApprovalChanges.NoChange)
                    {
                        this.ForceQuoteSpecialOrderApproval = useGroup.ForceQuoteSpecialOrderApproval;
                    }
                }
            }
            catch (Exception ex)
            {
                if (parameters.Results != null)
                {
                    parameters.Results.AddGlobalChangeResult(string.Empty, string.Empty, GlobalChangeResult.Error, "There was a catastrophic error while applying global changes.\r\n\r\n" + ex.Message, null, false);
                }
                // Any exception is reported as one catastrophic result and returns false, even if
                // some changes had already been applied to the group.
                parameters.WasSuccessful = false;
                return false;
            }
            finally
            {
                ModfifyPkErrorXML(false);
            }

            // The return value comes from the group result's Success. WasSuccessful instead
            // reports whether every change was applied.
            return success;
        }

        protected BusinessLogic.ConvertLIMToWGParams GetConversionParametersForGlobalChange(GlobalChangesParameters parameters)
        {
            clsLineItemMaster lim = parameters.LIM;
            List<Guid> lineIDs = parameters.LineIDs;

            IAppDataAccess dataAccessToUse;
            if (parameters.ForAssessment || lim.HasAssessmentWithoutConfiguration())
            {
                // Assessment lines are read through the brand named by the touch quote's
                // AssessmentBrandID, not the line's own BrandID. Both keys must be present in
                // m_dctDataAccess.All, or the indexer throws.
                dataAccessToUse = m_dctDataAccess.All[lim.TouchQuote.AssessmentBrandID];
            }
            else
            {
                dataAccessToUse = m_dctDataAccess.All[lim.BrandID];
            }

            dataAccessToUse.LoadBrandConfigurationFile();

            bool ordinaryUpdate = parameters.DoUpdateLinesLogic;
            // The conversion tracks top-level mulling group IDs only when lines are being updated
            // and the brand config turns off the second pass for mulling groups. In every other
            // case both tracking lists stay null.
            bool updatingMullGroup = ordinaryUpdate && !dataAccessToUse.ParadigmPlusAppConfig.RunSecondPassForMullingGroups;

            TQWinAssessmentTypes loadAssess = TQWinAssessmentTypes.UnitAssessment;

            if (parameters.ForAssessment || lim.HasAssessmentWithoutConfiguration())
            {
                // A touch quote with a positive ProductId loads the full unit assessment. Zero or
                // a negative value loads only the QTile assessment.
                if (lim.TouchQuote.ProductId > 0)
                {
                    loadAssess = TQWinAssessmentTypes.UnitAssessment;
                }
                else
                {
                    loadAssess = TQWinAssessmentTypes.QTileOnly;
                }
            }

            BusinessLogic.ConvertLIMToWGParams conversionParameters = new BusinessLogic.ConvertLIMToWGParams()
            {
                DataAccess = dataAccessToUse,
                ScreensRequired = bScreensRequired,
                ParentConfiguratorType = ParentConfiguratorType,
                CheckPKUpdate = parameters.DoUpdateLinesLogic,
                Preferences = dataAccessToUse.ParadigmPlusAppConfig.ApplyPrefsToLostAnswersOnUpdate ? m_lPreferences : null,
                ForCopy = false,
                LoadAssessmentConfiguration = loadAssess,
                UpdateTheWorld = true,
                ResetIDs = ordinaryUpdate,
                TopLevelMullWindowGroupIDsToTrack = updatingMullGroup ? lineIDs : null,
                NewTopLevelMullWindowGroupIDs = updatingMullGroup ? new List<Guid>(lineIDs.Count) : null
            };
            return conversionParameters;
        }

        /// <summary>
        /// Applies a series of global changes over the given line item masters
        /// </summary>
        /// <param name="Params">A string version of the GlobalChangesParameters.
        /// Must deserialize to GlobalChangesParameters.
        /// </param>
        /// <returns>
        /// True if all the changes were applied to all the LIMs successfully; False if here was a catastrophic error.
        /// </returns>
        public bool ApplyGlobalChangesSeries(ref string Params)
        {
            GlobalChangesSeriesParameters parameters = new GlobalChangesSeriesParameters(Params);
            bool results = ApplyGlobalChangesSeries(parameters);
            // The series parameters, along with their results, are serialized back into the
            // caller's string.
            Params = parameters.GetSerialization();
            return results;
        }
    }
}
