// Missing type of part 016 (the step-by-step configurator), written from its callers.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    /// <summary>The bread crumb of the steps: one entry per step that has questions, the current one stressed.</summary>
    public class StepsBreadCrumbControl : UserControl
    {
        private readonly StackPanel m_oItems = new StackPanel { Orientation = Orientation.Horizontal };

        public StepsBreadCrumbControl()
        {
            Content = m_oItems;
        }

        /// <summary>Some step has questions to show.</summary>
        public bool HasAnyVisibleSteps { get; private set; }

        /// <summary>
        /// Shows the steps that have questions. The current step stays the one of the selected name when it is
        /// still shown (the steps are numbered anew on each refresh), else the one of the ID, else the first;
        /// with no step shown there is no current step.
        /// </summary>
        public void RefreshSteps(StepSetInformation Steps, ref int? CurrentStepID, ref string SelectedStepName, Collection<ResourceDictionary> MergedDictionaries)
        {
            foreach (ResourceDictionary oDictionary in MergedDictionaries)
            {
                if (!Resources.MergedDictionaries.Contains(oDictionary))
                    Resources.MergedDictionaries.Add(oDictionary);
            }

            var lsVisible = Steps == null ? new System.Collections.Generic.List<StepInformation>() : Steps.Steps.Where(s => s.Questions.Count > 0).ToList();
            string sName = SelectedStepName;
            int? iID = CurrentStepID;
            StepInformation oCurrent = (sName != null ? lsVisible.FirstOrDefault(s => s.DisplayName == sName) : null)
                ?? (iID.HasValue ? lsVisible.FirstOrDefault(s => s.ID == iID.Value) : null)
                ?? lsVisible.FirstOrDefault();

            CurrentStepID = oCurrent == null ? (int?)null : oCurrent.ID;
            SelectedStepName = oCurrent == null ? null : oCurrent.DisplayName;
            HasAnyVisibleSteps = lsVisible.Count > 0;

            m_oItems.Children.Clear();
            foreach (StepInformation oStep in lsVisible)
            {
                m_oItems.Children.Add(new TextBlock
                {
                    Text = oStep.DisplayName,
                    Tag = oStep,
                    Margin = new Thickness(4, 0, 4, 0),
                    FontWeight = oStep == oCurrent ? FontWeights.Bold : FontWeights.Normal
                });
            }
        }
    }
}
