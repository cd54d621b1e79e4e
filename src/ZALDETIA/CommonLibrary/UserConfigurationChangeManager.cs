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

        // The workflow the configurator records the user's changes under now (None: nothing is recorded).
        private UserConfigurationChangeWorkflows m_eRecordingWorkflow = UserConfigurationChangeWorkflows.None;
        private bool m_bPaused;

        /// <summary>Stops recording for a while (a dialog changes the unit on the user's behalf).</summary>
        public void PauseTracking()
        {
            m_bPaused = true;
        }

        /// <summary>Records the following changes under the workflow (when it is tracked).</summary>
        public void ResumeTracking(UserConfigurationChangeWorkflows Workflow)
        {
            m_bPaused = false;
            m_eRecordingWorkflow = Workflow;
        }

        /// <summary>Drops what was recorded under the workflow (under every recorded workflow when none is named) and stops recording.</summary>
        public void CancelTracking(UserConfigurationChangeWorkflows Workflow = UserConfigurationChangeWorkflows.None)
        {
            if (Workflow == UserConfigurationChangeWorkflows.None)
            {
                foreach (UserConfigurationChangeWorkflows eRecorded in new System.Collections.Generic.List<UserConfigurationChangeWorkflows>(m_dChanges.Keys))
                {
                    if (eRecorded != UserConfigurationChangeWorkflows.SuggestedChanges)
                        m_dChanges.Remove(eRecorded);
                }
            }
            else
            {
                ClearTracking(Workflow);
            }
            m_eRecordingWorkflow = UserConfigurationChangeWorkflows.None;
        }

        /// <summary>Forgets the changes recorded under the workflow; recording goes on.</summary>
        public void ClearTracking(UserConfigurationChangeWorkflows Workflow)
        {
            m_dChanges.Remove(Workflow);
        }

        /// <summary>Records a change under the current workflow, when one is tracked and recording is not paused.</summary>
        public void TrackChange(UserConfigurationChange Change)
        {
            if (m_bPaused || m_eRecordingWorkflow == UserConfigurationChangeWorkflows.None || !m_eTrackedWorkflows.HasFlag(m_eRecordingWorkflow))
                return;
            UserConfigurationChangeList oChanges;
            if (!m_dChanges.TryGetValue(m_eRecordingWorkflow, out oChanges))
            {
                oChanges = new UserConfigurationChangeList();
                m_dChanges[m_eRecordingWorkflow] = oChanges;
            }
            oChanges.RemoveAll(c => c.BrandID == Change.BrandID && c.Question == Change.Question);
            oChanges.Add(Change);
        }
    }
}
