/*
 * Implements the configurator control's toolbar and menu actions: mulling a unit, deleting a unit,
 * the grille dialogs, the visibility rules for the "more" context menu, the change-unit stacking
 * flow and the restore button. MullUnitLogic asks BusinessLogicDEC which mulling actions are
 * allowed, then either runs a chosen side-by-side action in place or builds a product tree and
 * opens the unit subconfigurator. The mulling path and its dialog share the
 * WindowGroup.StackingInProgress flag and pause and resume Configuration.UserConfigurationChanges
 * tracking around the dialog. Most handlers first call RevertControlClickMode and
 * HandleSaveTextEntryWhenTryPerformAction so that pending click modes and typed text are settled
 * before the window group changes.
 */
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
  // ReSharper disable once RedundantExtendsListEntry
  public partial class UXConfiguratorControl : UserControl, IUnitIsCompleteDisplayHost
  {
    #region Other Button Methods
    /// <summary>
    /// The source for Mull uses a enum MullingActions sent in by the subconfigurator to indicate which operation
    /// will be done. This method determines whether certain mulling operations are allowed or not. 
    /// Refer to <seealso cref="DetermineAllowedMullingActions"/> for details of this setup.
    /// </summary>
    private void MullUnitLogic(bool mullAndCopy, bool forMullAssessment)
    {
      AWindow windowToCopy = null;
      AWindowset windowsetToCopy = null;
      if (mullAndCopy)
      {
        // Only for mull-and-copy are the windowset and window to copy taken from the current
        // windowset and the selected window IDs; otherwise both stay null.
        BusinessLogicDEC.GetUnitToCopyFromCurrentSelection(_selectedWindowset, SelectedWindowIDs, WindowGroup,
          out windowsetToCopy, out windowToCopy);
      }
      // Allowed actions are worked out for both the SideBySide and Overlap workflows, using the
      // booking state, the adding-standard flags and the configuration token ID.
      List<MullingActions> allowedActions = BusinessLogicDEC.DetermineAllowedMullingActions(WindowGroup, WasBooked,
        Configuration.AddingStandard, Configuration.AddingWindowSetStandard, false, true,
        new List<MullingWorkflows> { MullingWorkflows.SideBySide, MullingWorkflows.Overlap }, Configuration.TokenID);
      // A null or empty list, or one with none of the four supported actions, goes to the final
      // else branch, which warns the user and disables the mull button.
      var mullActionExists = MullingActionsContainsSupportedAction(allowedActions);
      if (mullActionExists)
      {
        RevertControlClickMode();
        HandleSaveTextEntryWhenTryPerformAction();
        // productLineID becomes the TokenID of the first windowset whose TokenID is positive; for
        // TokenIDs 0, 7, 9 it is 7, and it stays 0 when none is positive.
        int productLineID = 0;
        foreach (AWindowset windowset in WindowGroup.WindowSets)
        {
          if (windowset.TokenID > 0)
          {
            productLineID = windowset.TokenID;
            break;
          }
        }
        SubconfiguratorContextInformation subconfiguratorContext = new SubconfiguratorContextInformation();
        // The workflow chosen here decides the branch: SideBySide shows the mulling options
        // dialog, and any other workflow stacks on the last windowset without a dialog.
        var workflow = BusinessLogicDEC.GetMullingWorkflow(WindowGroup, Configuration.User, Configuration.Debug);
        subconfiguratorContext.UseSideBySideWorkflow = workflow == MullingWorkflows.SideBySide;
        if (workflow == MullingWorkflows.SideBySide)
        {
          // StackingInProgress is raised before the dialog; the finally block lowers it again
          // unless the subconfigurator is to be shown, and in that case the catch around
          // DisplayUnitConfigurator lowers it if showing fails.
          WindowGroup.StackingInProgress = true;
          bool showSubconfigurator = false;
          bool successfulStackingOperation = false;
          try
          {
            // Change tracking is paused while the dialog and any stacking run, and the finally
            // block always resumes it, even on the early return in the MullCopyWindowset case.
            if (Configuration.UserConfigurationChanges != null)
            {
              Configuration.UserConfigurationChanges.PauseTracking();
            }
            bool includeOptionToSelectWindow = true;
            List<Guid> windowIDsSelected = null;
            // Only with mull-and-copy and a non-empty window selection is the dialog kept from
            // offering its own window choice and handed the selected IDs instead.
            if (SelectedWindowIDs != null && SelectedWindowIDs.Count > 0 & mullAndCopy)
            {
              includeOptionToSelectWindow = false;
              windowIDsSelected = SelectedWindowIDs;
            }
            FormChooseMullingOptions frmMullOptions = new FormChooseMullingOptions(WindowGroup,
              Configuration.ConfiguratorAppConfig,
              true, Configuration.FormIcon, ParentForm.Title, includeOptionToSelectWindow, windowIDsSelected,
              false, forMullAssessment, Configuration.Quote,
              Configuration.BraberenApplicationObject, true, allowedActions, CurrentStyles);
            // The dialog raises CanMullUnitCheckEvent to ask whether a unit may be mulled, and
            // CanMullThisUnit answers using this control's WindowGroup and token ID.
            frmMullOptions.CanMullUnitCheckEvent += CanMullThisUnit;
            // Setting Owner to the WPF window that hosts this control keeps the modal dialog tied
            // to and above that window.
            frmMullOptions.Owner = System.Windows.Window.GetWindow(this);
            bool? dialogResult = frmMullOptions.ShowDialog();
            // The selected sites are copied into the context before the result is checked, because
            // the product tree built later reads its inclusion filters from them.
            subconfiguratorContext.MullingSites = frmMullOptions.SelectedSites;
            if (dialogResult.HasValue && dialogResult.Value)
            {
              MullingActions action = frmMullOptions.ChosenMullingAction;
              switch (action)
              {
                // This is the only case that sets showSubconfigurator, so it is the only path that
                // goes on past the finally block to build a product tree; clearing mullAndCopy
                // sends it into the inclusion-filter branches below.
                case MullingActions.SideBySideNoStackingRules:
                  showSubconfigurator = true;
                  mullAndCopy = false;
                  break;
                case MullingActions.SideBySide:
                  // The windowset to stack is looked up from the dialog's selected WSID for the
                  // current brand, and stacking runs in MullingUnit mode against the dialog's
                  // selected windowset.
                  AWindowset windowsetToCopyFrom = AddFormBusinessLogic.RetrieveChosenWindowsetObject(frmMullOptions.SelectedWindowSet.WSID, CurrentConfigurationBrandID, WindowGroup);
                  successfulStackingOperation = ConfigurationHelper.PerformSideBySideStackingLogic(windowsetToCopyFrom, false, -1, frmMullOptions.SelectedSites,
                    false, frmMullOptions.SelectedWindowSet, BeforeStackingRulesDisplayedParameters.StackingRulesMode.MullingUnit, AddFormBusinessLogic,
                    WindowGroup, Configuration, NumericDisplayParameters);
                  // Only a successful stacking syncs the new windowset, sets up the mull-copy
                  // through the library object and leaves DEC mode; either way showSubconfigurator
                  // stays false, so the method returns after the finally block.
                  if (successfulStackingOperation)
                  {
                    SyncWindowSetObjects.SyncWindowSetData(WindowGroup, frmMullOptions.SelectedWindowSet, ref windowsetToCopyFrom, false, WindowGroup.ParadigmPlusAppConfig.CustomDimensionNameWidth, WindowGroup.ParadigmPlusAppConfig.CustomDimensionNameHeight, true, true, SynchronizationContext.AfterAddingAWindowset, true);
                    MullCopyWindowsetParameters message = new MullCopyWindowsetParameters(WindowGroup, frmMullOptions.SelectedSites, frmMullOptions.SelectedWindowSet, windowsetToCopyFrom);
                    WindowGroup.LibraryObject.MullCopyWindowsetSetup(message);
                    WindowGroup.StackingInProgress = false;
                    SetInDECMode(false);
                  }
                  break;
                case MullingActions.MullCopyWindowset:
                  // The library object fills WindowsetIDToUse on the params object from the
                  // dialog's selected window; the result is read back from that same object.
                  GetWindowsetIDForCopyAndMullSingleUnitParams copyParams = new GetWindowsetIDForCopyAndMullSingleUnitParams
                  {
                    SelectedWindow = frmMullOptions.SelectedWindow
                  };
                  WindowGroup.LibraryObject.GetWindowsetIDForCopyAndMullSingleUnit(copyParams);
                  int copyTargetID = copyParams.WindowsetIDToUse;
                  // A zero ID means there is no windowset to copy from, so the method returns
                  // here; the finally block still lowers StackingInProgress and resumes tracking.
                  if (copyTargetID == 0)
                  {
                    return;
                  }
                  AWindowset windowsetToCopyFrom3 = AddFormBusinessLogic.RetrieveChosenWindowsetObject(copyTargetID, CurrentConfigurationBrandID, WindowGroup);
                  // Copying mode passes no selected windowset, unlike the SideBySide case, and
                  // takes the target windowset from the ID the library chose.
                  successfulStackingOperation = ConfigurationHelper.PerformSideBySideStackingLogic(windowsetToCopyFrom3, false, -1, frmMullOptions.SelectedSites, 
                    false, null, BeforeStackingRulesDisplayedParameters.StackingRulesMode.Copying, AddFormBusinessLogic,
                    WindowGroup, Configuration, NumericDisplayParameters);
                  if (successfulStackingOperation)
                  {
                    // The copy source is the first window of the retrieved windowset, so that
                    // windowset must contain at least one window.
                    MullCopyWindowParameters message = new MullCopyWindowParameters(WindowGroup, frmMullOptions.SelectedSites, frmMullOptions.SelectedWindow, windowsetToCopyFrom3.Windows[0]);
                    WindowGroup.LibraryObject.MullCopyWindowSetup(message);
                    WindowGroup.StackingInProgress = false;
                    // Inside a subconfigurator, DEC mode is left with the copied window's ID
                    // passed along; otherwise it is left with no window list.
                    if (IsSubconfigurator)
                    {
                      var windows = new List<Guid>();
                      windows.Add(windowsetToCopyFrom3.Windows[0].ID);
                      SetInDECMode(false, windows);
                    }
                    else
                    {
                      SetInDECMode(false);
                    }
                  }
                  break;
                // Overlap needs no subconfigurator: the drawing and answers are refreshed and
                // control returns to the windowset.
                case MullingActions.SingleUnitOverlap:
                  UpdateTheWorld(returnToWindowset: true);
                  showSubconfigurator = false;
                  break;
                default:
                  break;
              }
              frmMullOptions.CanMullUnitCheckEvent -= CanMullThisUnit;
              frmMullOptions.CleanUp();
            }
          }
          finally
          {
            // showSubconfigurator is true only for SideBySideNoStackingRules, so for every other
            // outcome, including cancel and exceptions, the stacking flag is cleared here.
            if (!showSubconfigurator)
            {
              WindowGroup.StackingInProgress = false;
            }
            if (Configuration.UserConfigurationChanges != null)
            {
              Configuration.UserConfigurationChanges.ResumeTracking(UserConfigurationChangeWorkflows.Mulling);
              // After mulling tracking resumes, UnitChange tracking is cancelled when stacking
              // succeeded and resumed otherwise.
              if (successfulStackingOperation)
              {
                Configuration.UserConfigurationChanges.CancelTracking(UserConfigurationChangeWorkflows.UnitChange);
              }
              else
              {
                Configuration.UserConfigurationChanges.ResumeTracking(UserConfigurationChangeWorkflows.UnitChange);
              }
            }
          }
          // A cancelled dialog or an action already handled in the switch ends the method here, so
          // the mull visibility update at the end is not reached.
          if (!showSubconfigurator)
            return;
          if (mullAndCopy)
          {
            WindowGroup.StackingInProgress = false;
          }
          else if (forMullAssessment)
          {
            // For a mull assessment, the allowed windowsets come from a per-brand map built for
            // the low-assessment window group, and the entry for the current brand ID is used.
            subconfiguratorContext.RestrictToWindowsetsForStackingOrMulling = BusinessLogic.ItemBusinessLogic.GetRestrictToWindowSetsPerNomenclature(
              Configuration.AllDataAccess, GetAssessmentWindowGroup(TQWinAssessmentTypes.LowAssessment), true);
            HashSet<int> wsSet = null;
            if (subconfiguratorContext.RestrictToWindowsetsForStackingOrMulling != null)
            {
              subconfiguratorContext.RestrictToWindowsetsForStackingOrMulling.TryGetValue(
                WindowGroup.DataAccess.CurrentBrandID, out wsSet);
            }
            // With no entry for the current brand, the tree is built from the sites' inclusion
            // filters alone; with an entry, it is also limited to those windowset IDs.
            if (wsSet == null)
            {
              subconfiguratorContext.ProductTreeForStackingOrMulling =
                BusinessLogic.ItemBusinessLogic.GetProductTreeFromInclusionFilters(
                  WindowGroup.DataAccess, subconfiguratorContext.MullingSites.GetInclusionFilters(), false, productLineID);
            }
            else
            {
              subconfiguratorContext.ProductTreeForStackingOrMulling =
                BusinessLogic.ItemBusinessLogic.GetProductTreeFromInclusionFilters(
                  WindowGroup.DataAccess, subconfiguratorContext.MullingSites.GetInclusionFilters(), false, productLineID, wsSet.ToList());
            }
          }
          else
          {
            // Plain side-by-side mulling builds the tree only from the selected sites' inclusion
            // filters and the product line found above.
            subconfiguratorContext.ProductTreeForStackingOrMulling =
              BusinessLogic.ItemBusinessLogic.GetProductTreeFromInclusionFilters(
                WindowGroup.DataAccess, subconfiguratorContext.MullingSites.GetInclusionFilters(), false, productLineID);
          }
        }
        else
        {
          // Outside the side-by-side workflow, a plain mull stacks onto the last windowset; with
          // mull-and-copy no tree is built here, so the check below shows the no-units warning and
          // returns.
          if (!mullAndCopy) // this is just a normal mulling if mullandcopy then clearly the unit was chosen. otherwise no.
          {
            subconfiguratorContext.IsStacking = true;
            // logic to pick the last unit
            int index = WindowGroup.WindowSets.Count - 1;
            // The last windowset becomes the lower unit; if it is null, -1 is passed as the WSID
            // when building the product tree.
            AWindowset lowerWindowset = WindowGroup.WindowSets[index];
            subconfiguratorContext.LowerWindowset = lowerWindowset;
            subconfiguratorContext.ProductTreeForStackingOrMulling =
              ItemBusinessLogic.GetProductTreeInitializeFromLowerWSID(
                WindowGroup.DataAccess, lowerWindowset == null ? -1 : lowerWindowset.WSID, false, productLineID);
          }
        }
        // A null or empty tree means nothing can be mulled at this spot, so the user is warned and
        // no subconfigurator opens.
        if (subconfiguratorContext.ProductTreeForStackingOrMulling == null ||
            subconfiguratorContext.ProductTreeForStackingOrMulling.Count == 0)
        {
          MessageBox.Show(ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources.Strings.NoAdditionalUnitsCanBeMulledAtThisLocation,
            ParentForm.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
          return;
        }
        try
        {
          // Everything collected in the context so far (workflow, sites, stacking flags, lower
          // windowset and tree) is handed to the subconfigurator here.
          DisplayUnitConfigurator(ConfigurationSessionContexts.IndividualSubconfigure, subconfiguratorContext);
        }
        catch //if the subconfigurator cannot be put on the screen for some reason, set the currently mulling state to false.
        {
          // The bare throw rethrows with the original stack trace after the stacking flag is
          // cleared, so a failed display does not leave the group marked as stacking.
          WindowGroup.StackingInProgress = false;
          throw;		
        }
      }
      else
      {
        MessageBox.Show(ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources.Strings.NoAdditionalUnitsCanBeMulled,
          ParentForm.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        // The button stays disabled and gets an explanatory tooltip, so the user is not offered an
        // action that has just been refused.
        butMullUnit.IsEnabled = false;
        butMullUnit.ToolTip = ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources.Strings.DisabledMullButtonMessage;
        // and need to update this in case the user decides to assess (even though he cannot mull).
        if (UnitIsCompleteDisplayControl != null)
        {
          // The unit-complete display is updated too, still passing EnableAssessmentMulling so
          // assessment mulling keeps its own setting while normal mulling is hidden.
          UnitIsCompleteDisplayControl.SetMullVisibility(false, EnableAssessmentMulling);
        }
        return;
      }
      // This is reached only after DisplayUnitConfigurator returns without throwing; every other
      // path returns earlier.
      if (UnitIsCompleteDisplayControl != null)
      {
        UnitIsCompleteDisplayControl.SetMullVisibility(true, EnableAssessmentMulling);
      }
    }

    /// <summary>
    /// True only for a non-null, non-empty list holding at least one of MullCopyWindowset,
    /// SideBySide, SideBySideNoStackingRules or SingleUnitOverlap; any other actions in the list do
    /// not count.
    /// </summary>
    private bool MullingActionsContainsSupportedAction(List<MullingActions> allowedActions)
    {
      return allowedActions != null && allowedActions.Count > 0 && (allowedActions.Contains(MullingActions.MullCopyWindowset) ||
        allowedActions.Contains(MullingActions.SideBySide) ||
        allowedActions.Contains(MullingActions.SideBySideNoStackingRules) || allowedActions.Contains(MullingActions.SingleUnitOverlap));
    }

    /// <summary>
    /// Builds a separate window group for an assessment: it takes the data access for NextLIM's
    /// assessment brand, loads that brand's configuration file first so the conversion has it, then
    /// converts NextLIM in subconfiguration context with the requested assessment type and full
    /// update.
    /// </summary>
    private AWindowGroup GetAssessmentWindowGroup(TQWinAssessmentTypes type)
    {
      IAppDataAccess appDataAccess = Configuration.AllDataAccess.All[NextLIM.TouchQuote.AssessmentBrandID];
      appDataAccess.LoadBrandConfigurationFile();
      Convertor convertor = GetConvertor();
      ConvertLIMToWGParams parameters = new ConvertLIMToWGParams
      {
        LoadAssessmentConfiguration = type,
        DataAccess = appDataAccess,
        ScreensRequired = Configuration.ScreensRequired,
        Context = WindowGroupContexts.Subconfiguration,
        UpdateTheWorld = true
      };

      return convertor.ConvertLIMToWG(NextLIM, parameters);
    }

    /// <summary>
    /// Adapter for the dialog's CanMullUnitCheckEvent that passes the event arguments on to
    /// BusinessLogicDEC together with this control's WindowGroup and token ID.
    /// </summary>
    private bool CanMullThisUnit(bool longCheck, bool mullAndCopy, AWindowset windowSetToCopy, AWindow windowToCopy, MullingSiteList selectedMullingSites)
    {
      return BusinessLogicDEC.CanMullThisUnit(longCheck, mullAndCopy, windowSetToCopy, windowToCopy, selectedMullingSites, WindowGroup, Configuration.TokenID);
    }

    /// <summary>
    /// Deletes the selected windowset; nothing happens when none is selected, and a refused delete
    /// shows the reason text returned by CanDeleteWindowset.
    /// </summary>
    private void butDeleteUnit_Click(object sender, RoutedEventArgs e)
    {
      RevertControlClickMode();
      HandleSaveTextEntryWhenTryPerformAction();
      if (_selectedWindowset != null)
      {
        string message;
        bool canDelete = BusinessLogicDEC.CanDeleteWindowset(WindowGroup, _selectedWindowset, out message);
        if (canDelete)
        {
          // The previous override cursor is saved so that the wait cursor is removed again in the
          // finally block even if DeleteUnit throws.
          Cursor previousCursor = Mouse.OverrideCursor;
          Mouse.OverrideCursor = Cursors.Wait;
          try
          {
            BusinessLogicDEC.DeleteUnit(WindowGroup, _selectedWindowset);
          }
          finally
          {
            // DeletingUnit is cleared in the finally block so a failed delete does not leave the
            // group marked as deleting.
            WindowGroup.DeletingUnit = false;
            Mouse.OverrideCursor = previousCursor;
          }
          // After a delete, the world is refreshed and the first question needing an answer is
          // selected and scrolled to the middle.
          UpdateTheWorld(returnToWindowset: true);
          bool somethingAnswered;
          SelectQuestion(GetFirstAutoAdvanceQuestion(out somethingAnswered), true, QuestionSelectedScrollBehavior.ScrollToMiddle);
          // this means a successful unit deletion, change to return to window set
        }
        else
        {
          System.Windows.Forms.MessageBox.Show(message, ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources.Strings.DeleteUnit,
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Warning);
        }
      }
    }
    #endregion
    private void mnuCombineGrilleBars_Click(object sender, RoutedEventArgs e)
    {
      DisplayCustomGrilleBars();
    }
    /// <summary>
    /// Shows the custom grille bar dialog for the current window group; only an OK result refreshes
    /// the configurator and reselects the first auto-advance question.
    /// </summary>
    private void DisplayCustomGrilleBars()
    {
      this.RevertControlClickMode();
      this.HandleSaveTextEntryWhenTryPerformAction();

      // DisplayCustomGrilleBarsDialog
      CustomGrilleBars dlg = new CustomGrilleBars();
      dlg.Initialize(this.WindowGroup);
      dlg.ShowInTaskbar = false;
      // display dialog
      if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        UpdateTheWorld(returnToWindowset: true);
        bool somethingAnswered;
        SelectQuestion(GetFirstAutoAdvanceQuestion(out somethingAnswered), true, QuestionSelectedScrollBehavior.ScrollToMiddle);
      }
    }
    private void mnuCopyMirrorGrilles_Click(object sender, RoutedEventArgs e)
    {
      DisplayCopyMirrorGrilles();
    }

    /// <summary>
    /// Shows the grille copy and mirror form for the image selected in the drawing; the drawing is
    /// redrawn whatever the outcome, and any error text from the form is shown afterwards.
    /// </summary>
    private void DisplayCopyMirrorGrilles()
    {
      this.RevertControlClickMode();
      this.HandleSaveTextEntryWhenTryPerformAction();
      string errorMsg;
      ZALDETIA.ParadigmPlus.DEC.GrilleCopyMirrorForm.ShowCopyMirrorGrilleForm(WindowGroup, Configuration.ConfiguratorAppConfig, ctrlDrawingContainer.SelectedImageID, true, out errorMsg);
      // for now we are refreshing even if the user cancels, to make sure any changes that we're supposed to happen actually happen, even if
      // something goes wrong or the user cancels
      ctrlDrawingContainer.UpdateDrawing(WindowGroup, Context, SubconfiguratorContextInformation, CurrentConfiguratorState);
      if (!String.IsNullOrEmpty(errorMsg))
      {
        System.Windows.Forms.MessageBox.Show(errorMsg, ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources.Strings.GrilleCopyMirrorFailure, System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Error);
      }
    }
    /// <summary>
    /// Item visibility is set on each opening in three passes: per-item rules, then group overrides
    /// from two security rights, then the debug-only save pricing rule. A ValidateSecurity result
    /// of true hides an item, and Debug usually overrides that right.
    /// </summary>
    private void butAdditionalContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      // Most items appear only while the current configuration is shown; configurator options are
      // the one item here that ignores this flag.
      bool allowOtherOptionsToHide = CurrentConfiguratorState == CurrentConfiguratorState.DisplayingCurrentConfig;
      mnuSizingCalculations.Visibility = allowOtherOptionsToHide && this.Configuration.ConfiguratorAppConfig.ViewSizingCalculations &&
        !this.Configuration.User.ValidateSecurity("HideSizingCalculationsInWindowConfigurator") ? Visibility.Visible : Visibility.Collapsed;
      mnuBOM.Visibility = allowOtherOptionsToHide && (this.Configuration.Debug ||
       (this.Configuration.ConfiguratorAppConfig.ViewBOM && !this.Configuration.User.ValidateSecurity("HideBOMInWindowConfigurator"))) ? Visibility.Visible : Visibility.Collapsed;
      mnuViewAllQAHistoryRules.Visibility = allowOtherOptionsToHide && this.Configuration.ConfiguratorAppConfig.CanViewQAScriptHistory? Visibility.Visible:Visibility.Collapsed;
      mnuPricing.Visibility = allowOtherOptionsToHide && (this.Configuration.Debug || 
        (this.Configuration.ConfiguratorAppConfig.ViewBOM && this.Configuration.User != null && !this.Configuration.User.ValidateSecurity("HidePricingInWindowConfigurator"))) ? Visibility.Visible : Visibility.Collapsed;
      // note that this button is also used for Import Unit under certain circumstances.
      mnuExportUnit.Visibility = allowOtherOptionsToHide && (this.Configuration.Debug || (!this.Configuration.ConfiguratorAppConfig.HideImportExportButton && !this.Configuration.User.ValidateSecurity("HideExportUnitInWindowConfigurator"))) ? Visibility.Visible : Visibility.Collapsed;
      mnuImportUnit.Visibility = allowOtherOptionsToHide && Context == ConfigurationSessionContexts.Normal && SubconfiguratorContextInformation == null && (this.Configuration.Debug || (!this.Configuration.ConfiguratorAppConfig.HideImportExportButton && this.Configuration.ConfiguratorAppConfig.ImportUnit && !this.Configuration.User.ValidateSecurity("HideImportUnitInWindowConfigurator"))) ? Visibility.Visible : Visibility.Collapsed;
      mnuPerformanceCounters.Visibility = allowOtherOptionsToHide && (this.Configuration.Debug || this.Configuration.ParadigmPerformanceList != null) ? Visibility.Visible : Visibility.Collapsed;
      mnuDPRating.Visibility = allowOtherOptionsToHide && this.Configuration.Debug ? Visibility.Visible : Visibility.Collapsed;
      mnuDescription.Visibility = allowOtherOptionsToHide && !this.Configuration.User.ValidateSecurity("HideDescriptionInWindowConfigurator") ? Visibility.Visible : Visibility.Collapsed;
      mnuWindowGroupInformation.Visibility = allowOtherOptionsToHide && !this.Configuration.User.ValidateSecurity("HideWindowGroupInformationInWindowConfigurator") ? Visibility.Visible : Visibility.Collapsed;
      mnuConfiguratorOptions.Visibility = !this.Configuration.User.ValidateSecurity("HideConfiguratorOptionsInWindowConfigurator") ? Visibility.Visible : Visibility.Collapsed;
      mnuSavePricingRule.Visibility = allowOtherOptionsToHide ? Visibility.Visible : Visibility.Collapsed;
      // The Other-button right hides export, import and options, and the View-data right below
      // hides the data views; neither override applies in debug.
      if (!this.Configuration.Debug && this.Configuration.User.ValidateSecurity("HideConfiguratorOtherButton"))
      {
        mnuExportUnit.Visibility = Visibility.Collapsed;
        mnuImportUnit.Visibility = Visibility.Collapsed;
        mnuConfiguratorOptions.Visibility = Visibility.Collapsed;
      }
      if (!this.Configuration.Debug && this.Configuration.User.ValidateSecurity("HideConfiguratorViewDataButton"))
      {
        mnuBOM.Visibility = Visibility.Collapsed;
        mnuPricing.Visibility = Visibility.Collapsed;
        mnuSizingCalculations.Visibility = Visibility.Collapsed;
        mnuPerformanceCounters.Visibility = Visibility.Collapsed;
        mnuDPRating.Visibility = Visibility.Collapsed;
        mnuWindowGroupInformation.Visibility = Visibility.Collapsed;
        mnuDescription.Visibility = Visibility.Collapsed;
      }
      if (!this.Configuration.Debug)
      {
        mnuSavePricingRule.Visibility = Visibility.Collapsed;
      }
      // Because && binds tighter than ||, Debug alone shows this item as long as the current
      // configuration is displayed; otherwise truncation, the more button and the absence of the
      // hide right are all needed.
      this.mnuCombineGrilleBars.Visibility = allowOtherOptionsToHide && 
        (
          this.Configuration.ConfiguratorAppConfig.AllowGrilleBarTruncation &&
          this.Configuration.ConfiguratorAppConfig.ShowMoreButton &&
          !this.Configuration.User.ValidateSecurity("HideCombineGrilleBarsInWindowConfigurator")
          ||
          this.Configuration.Debug
        )
        ? Visibility.Visible : Visibility.Collapsed; // need flags for both debug and user's ability to see

      Visibility copyVisibility = Visibility.Collapsed;
      // Copy and mirror is hidden if any gate fails, including when there is no subconfigurator
      // context or the session came from an item line.
      if (
       !allowOtherOptionsToHide ||
        this.SubconfiguratorContextInformation == null || 
        !this.Configuration.ConfiguratorAppConfig.EnableGrilleCopyMirror || 
        this.WindowGroup.GrilleEngine == null ||
        Context == ConfigurationSessionContexts.SubconfigureFromItemline ||
        this.Configuration.User.ValidateSecurity("HideCopyMirrorGrillesInWindowConfigurator")
      )
      {
        copyVisibility = Visibility.Collapsed;
      }
      else
      {
        // only show if the current selection is exactly one image.
        List<Guid> imageIDs = ctrlDrawingContainer.DrawingContainerInitialized ? CurrentImageItems : null;
        if (imageIDs == null || imageIDs.Count != 1)
        {
          copyVisibility = Visibility.Collapsed;
        }
        else
        {
          // verify the selected image is a window of this group
          Guid currentImageID = imageIDs[0];
          // The single selected image must match the ID of a window in this group; a selection of
          // anything else leaves the item collapsed.
          foreach (AWindow w in WindowGroup.GetAllWindows())
          {
            if (w.ID == currentImageID)
            {
              copyVisibility = Visibility.Visible;
              break;
            }
          }
        }
      }

      this.mnuCopyMirrorGrilles.Visibility = copyVisibility;
      this.mnuNFRCHistory.Visibility = allowOtherOptionsToHide && this.Configuration.Debug ? Visibility.Visible : Visibility.Collapsed;
    }

    private void mnuNFRCHistory_Click(object sender, RoutedEventArgs e)
    {
      ConfigurationHelper.SaveNFRCHistoryToCSV(WindowGroup);
    }

    /// <summary>
    /// Changes the selected windowset to the product selection, stacking it onto the previous
    /// windowset when there is one. Returns true after PerformChangeUnitFinish; returns false after
    /// PerformChangeUnitCancel, which gets the old windowset back, when the user cancels or custom
    /// stacking fails.
    /// </summary>
    private bool PerformChangeLogicForStandardStackingCase()
    {
      // show cursor and wait
      Cursor previousCursor = Mouse.OverrideCursor;
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        bool success = true;
        AWindowset currentWindowset;
        AWindowset oldWindowset;
        // Start of the change: the current and old windowsets come back as out values, and the old
        // one is needed if the change is cancelled.
        AddFormBusinessLogic.PerformChangeUnitStart(WindowGroup, _selectedWindowsetIndex, ProductSelectionWindowset,
          out currentWindowset, out oldWindowset);
        Mull stackingRulesMull = null;
        // display stacking choices form if not first window being changed and there are stacking rules
        if (_selectedWindowsetIndex > 0)
        {
          // make sure not first selection, will need these variables later for visibility
          AWindowset previousWindowset = WindowGroup.WindowSets[_selectedWindowsetIndex - 1];
          BeforeStackingRulesDisplayedParameters parameters;
          // Stacking start gives both the mull rules between the previous and current windowsets
          // and the parameters that the dialog and the stacking calls share.
          AddFormBusinessLogic.PerformChangeUnitStackingStart(WindowGroup, _selectedWindowsetIndex, ProductSelectionWindowset, previousWindowset, currentWindowset, 
            out stackingRulesMull, out parameters);
          var ctrl = new StackingRules(ProductSelectionWindowset, stackingRulesMull, Configuration.ConfiguratorAppConfig,
             new NumericDisplayParameters(Configuration.DisplayMeasurementType, NumericDisplayParameters.BackendMeasurementType, CommonFunctions.GetTolerance(MeasurementTypesFractionTolerance.DoNotConvert)), parameters);
          // The stacking rules dialog is shown only when it is not hidden by config and offers
          // real choices; otherwise its DialogResult is not Cancel, so the flow goes on with the
          // control's default eWideType.
          if (!Configuration.ConfiguratorAppConfig.HideStackingRules && ctrl.UserHasChoices())
          {
            // The WinForms cursor is set to the default cursor while the dialog is open and set
            // back to the wait cursor after it closes.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            ctrl.ShowInTaskbar = false;
            ctrl.ShowDialog();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
          }
          if (ctrl.DialogResult != System.Windows.Forms.DialogResult.Cancel)
          {
            // do nothing if cancel
            var stackingLogicFlow = AddFormBusinessLogic.GetStackingLogicFlow(ProductSelectionWindowset, ctrl.eWideType);
            switch (stackingLogicFlow)
            {
              case StackingTypes.WideUnit:
              case StackingTypes.XWide:
                {
                  // WideUnit stacks one wide, while XWide matches the previous windowset's width;
                  // with a previous NumberWide of 3, wsNumWide is 3.
                  int wsNumWide = stackingLogicFlow == StackingTypes.WideUnit ? 
                    1 : previousWindowset.NumberWide;
                  AddFormBusinessLogic.DoMullXWide(WindowGroup,
                    previousWindowset,
                    wsNumWide,
                    ProductSelectionWindowset,
                    stackingRulesMull,
                    parameters, true, AnsweredBy.UserClickOrMenu);
                  break;
                }
              // Only a failed DoCustom marks the change as unsuccessful; stacking types not listed
              // in the switch keep success true.
              case StackingTypes.Custom:
                {
                  // return false if there are errors
                  if (!ConfigurationHelper.DoCustom(Configuration, AddFormBusinessLogic, parameters, NumericDisplayParameters, false))
                    success = false;
                  break;
                }
            }
          }
          else
          {
            success = false; // user canceled
          }
        }
        else
        {
          // first selection, set all build to choices back to choices
          AddFormBusinessLogic.PerformChangeUnitNotStacking(ProductSelectionWindowset);
        }
        if (!success)
        {
          AddFormBusinessLogic.PerformChangeUnitCancel(WindowGroup, _selectedWindowsetIndex, oldWindowset);
          return false;
        }
        AddFormBusinessLogic.PerformChangeUnitFinish(WindowGroup, ProductSelectionWindowset, _selectedWindowsetIndex);
        return true;
      }
      finally
      {
        // remove cursor
        Mouse.OverrideCursor = previousCursor;
      }
    }
    /// <summary>
    /// Leaves a change in progress without applying it: the secondary accept and cancel grid is
    /// hidden and the change flags are cleared, then the control goes back to nomenclature mode for
    /// nomenclature brands or leaves DEC mode for any other brand.
    /// </summary>
    private void butSecondaryRestore_Click(object sender, RoutedEventArgs e)
    {
      RevertControlClickMode();
      gridSecondaryAcceptCancel.Visibility = Visibility.Collapsed;
      this.WindowGroup.ChangingUnit = false;
      this.ChangeWorkflowIsForClearAnswers = false;
      if (ConfigurationSessionHelper.IsNomenclatureBrand(this.Configuration, CurrentConfigurationBrandID))
      {
        this.SetInNomenclatureMode(true);
      }
      else
      {
        this.SetInDECMode(false);
      }
    }
  }
}
