// Missing type of part 016 (the step-by-step configurator), written from its callers.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    /// <summary>The summary of the answers: a section per step listing its questions and their answers.</summary>
    public class StepsSummaryControl : UserControl
    {
        private readonly StackPanel m_oSections = new StackPanel();

        public StepsSummaryControl()
        {
            Content = new ScrollViewer { Content = m_oSections, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        /// <summary>Rebuilds the sections from the steps (all collapsed).</summary>
        public void RefreshSummaryControl(StepSetInformation Steps, Collection<ResourceDictionary> MergedDictionaries)
        {
            foreach (ResourceDictionary oDictionary in MergedDictionaries)
            {
                if (!Resources.MergedDictionaries.Contains(oDictionary))
                    Resources.MergedDictionaries.Add(oDictionary);
            }

            m_oSections.Children.Clear();
            if (Steps == null)
                return;
            foreach (StepInformation oStep in Steps.Steps)
            {
                var oAnswers = new StackPanel();
                foreach (QuestionInformation oQuestion in oStep.Questions)
                {
                    oAnswers.Children.Add(new TextBlock { Text = oQuestion.QuestionText + ": " + (oQuestion.AnswerOverrideDisplayText ?? oQuestion.AnswerText) });
                }
                m_oSections.Children.Add(new Expander { Header = oStep.DisplayName, Content = oAnswers, Tag = oStep.ID });
            }
        }

        /// <summary>Expands the section of the step and collapses the others.</summary>
        public void ExpandSectionForStep(int StepID)
        {
            foreach (Expander oSection in m_oSections.Children)
            {
                oSection.IsExpanded = (int)oSection.Tag == StepID;
            }
        }
    }
}
