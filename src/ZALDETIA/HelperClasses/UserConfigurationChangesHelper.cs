/*
 * Builds a manager that tracks changes made from the configurator, and later passes its suggested
 * changes back through a callback. Requested workflow flags are first trimmed by security rights
 * and configuration, and a manager is created only if at least one flag remains. When suggestions
 * are tracked, the manager is seeded with a cloned copy of the supplied suggestion list.
 */
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using System;

namespace ZALDETIA.HelperClasses
{
	public static class UserConfigurationChangesHelper
	{
        /// <summary>
        /// Method to initialize a new instance of change manager object.
        /// </summary>
        public static UserConfigurationChangeManager InitializeUserConfigurationChanges(UserConfigurationChangeWorkflows requestedWorkflows, clsApplicationObject appObject, clsQuotation quote, bool forAssessment, Func<UserConfigurationChangeList> getSuggestionsFunction)
        {
            UserConfigurationChangeManager changesManager = null;
            // When validation leaves None, the method returns null, and
            // ProcessUserConfigurationChanges ignores a null manager.
            requestedWorkflows = ValidateRequestedWorkflows(requestedWorkflows, appObject, forAssessment);

            if (requestedWorkflows != UserConfigurationChangeWorkflows.None)
            {
                changesManager = new UserConfigurationChangeManager();
                changesManager.InitializeTrackingWorkflows(requestedWorkflows);

                if (requestedWorkflows.HasFlag(UserConfigurationChangeWorkflows.SuggestedChanges) && quote != null)
                {
                    // The manager receives null when no function is given or the function returns
                    // null; otherwise it receives the result of Clone.
                    var suggestedChanges = getSuggestionsFunction != null ? getSuggestionsFunction() : null;
                    if (suggestedChanges != null)
                    {
                        suggestedChanges = suggestedChanges.Clone();
                    }
                    changesManager.InitializeSuggestedChanges(suggestedChanges);
                }
            }

            return changesManager;
        }

        public static void ProcessUserConfigurationChanges(UserConfigurationChangeManager changesManager, clsApplicationObject appObject, clsQuotation quote, Action<UserConfigurationChangeList> updateSuggestionsAction)
        {
            // Does nothing unless the manager, the quote and the callback are all non-null.
            if (changesManager != null && quote != null && updateSuggestionsAction != null)
            {
                updateSuggestionsAction(changesManager.GetSuggestedChanges(UserConfigurationChangeWorkflows.SuggestedChanges));
            }
        }

        /// <summary>
        /// SuggestedChanges is dropped when the user holds
        /// DisableSettingDefaultOptionsFromConfigurator. GlobalChanges is dropped outside
        /// assessment mode unless the configuration switch or the matching security right enables
        /// it. For example, a request for both flags from a user with the disable right and no
        /// enablement, outside assessment mode, becomes None.
        /// </summary>
        private static UserConfigurationChangeWorkflows ValidateRequestedWorkflows(UserConfigurationChangeWorkflows requestedWorkflow, clsApplicationObject appObject, bool forAssessment)
        {
            if (requestedWorkflow != UserConfigurationChangeWorkflows.None)
            {
                if (requestedWorkflow.HasFlag(UserConfigurationChangeWorkflows.SuggestedChanges) && appObject.User.ValidateSecurity("DisableSettingDefaultOptionsFromConfigurator"))
                {
                    requestedWorkflow &= ~UserConfigurationChangeWorkflows.SuggestedChanges;
                }

                if (requestedWorkflow.HasFlag(UserConfigurationChangeWorkflows.GlobalChanges) && !forAssessment && !appObject.AppConfig.EnableGlobalChangeFromConfigurator && !appObject.User.ValidateSecurity("EnableGlobalChangeFromConfigurator"))
                {
                    requestedWorkflow &= ~UserConfigurationChangeWorkflows.GlobalChanges;
                }
            }

            return requestedWorkflow;
        }
    }
}
