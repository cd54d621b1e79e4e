namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Collects the configuration changes suggested for a quote.
    /// </summary>
    public class UserConfigurationChangeManager
    {
        private UserConfigurationChangeWorkflows m_eTrackedWorkflows;
        private readonly System.Collections.Generic.Dictionary<UserConfigurationChangeWorkflows, UserConfigurationChangeList> m_dChanges =
            new System.Collections.Generic.Dictionary<UserConfigurationChangeWorkflows, UserConfigurationChangeList>();

        /// <summary>The workflows whose changes are collected.</summary>
        public void InitializeTrackingWorkflows(UserConfigurationChangeWorkflows Workflows)
        {
            m_eTrackedWorkflows = Workflows;
        }

        public void InitializeSuggestedChanges(UserConfigurationChangeList SuggestedChanges)
        {
            m_dChanges[UserConfigurationChangeWorkflows.SuggestedChanges] = SuggestedChanges ?? new UserConfigurationChangeList();
        }

        /// <summary>The changes collected for a tracked workflow (an empty list for one not tracked).</summary>
        public UserConfigurationChangeList GetSuggestedChanges(UserConfigurationChangeWorkflows Workflow)
        {
            UserConfigurationChangeList oChanges;
            if (m_eTrackedWorkflows.HasFlag(Workflow) && m_dChanges.TryGetValue(Workflow, out oChanges))
                return oChanges;
            return new UserConfigurationChangeList();
        }

        /// <summary>Whether changes are suggested in the (tracked) workflow for lines of the brand.</summary>
        public bool HasSuggestedChanges(UserConfigurationChangeWorkflows Workflow, int BrandID)
        {
            return GetSuggestedChanges(Workflow).Exists(c => c.BrandID == BrandID);
        }
    }
}
