// Missing type of part 016 (the WPF configurator controls), written from its callers: an accordion section of the
// configurator holding its questions and sub-sections.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    public class QuestionHeaderControlWPF : Expander
    {
        public readonly StackPanel stackPanelQuestions = new StackPanel();

        public QuestionHeaderControlWPF(QuestionSectionInformation sectionInformation)
        {
            QuestionSectionInformation = sectionInformation;
            Header = sectionInformation == null ? null : sectionInformation.SectionName;
            IsExpanded = sectionInformation != null && sectionInformation.ExpandedByDefault;
            Content = stackPanelQuestions;
        }

        public QuestionSectionInformation QuestionSectionInformation { get; private set; }
        public QuestionHeaderControlWPF ParentSection { get; set; }

        /// <summary>Whether the section is open on screen (set by the user or by the configurator).</summary>
        public bool IsActuallyExpanded
        {
            get { return IsExpanded; }
            set { IsExpanded = value; }
        }

        public void AddQuestion(QuestionControlWPF question)
        {
            question.ParentSection = this;
            stackPanelQuestions.Children.Add(question);
        }

        public void AddSubsection(QuestionHeaderControlWPF section)
        {
            section.ParentSection = this;
            stackPanelQuestions.Children.Add(section);
        }

        public IEnumerable<QuestionHeaderControlWPF> GetSubsectionControls()
        {
            return stackPanelQuestions.Children.OfType<QuestionHeaderControlWPF>();
        }

        /// <summary>The questions of the section and of its sub-sections, in screen order; hidden ones only when asked for.</summary>
        public IEnumerable<QuestionControlWPF> GetQuestionControls(bool includeHidden = false)
        {
            foreach (UIElement child in stackPanelQuestions.Children)
            {
                if (child is QuestionControlWPF question)
                {
                    if (includeHidden || question.Visibility == Visibility.Visible)
                    {
                        yield return question;
                    }
                }
                else if (child is QuestionHeaderControlWPF section)
                {
                    foreach (QuestionControlWPF sub in section.GetQuestionControls(includeHidden))
                    {
                        yield return sub;
                    }
                }
            }
        }

        public IEnumerable<QuestionControlWPF> GetQuestionControlsReversed()
        {
            return GetQuestionControls().Reverse();
        }

        public int IndexOfQuestion(QuestionControlWPF question)
        {
            return stackPanelQuestions.Children.IndexOf(question);
        }

        public QuestionControlWPF GetQuestionByIndex(int index)
        {
            return index >= 0 && index < stackPanelQuestions.Children.Count ? stackPanelQuestions.Children[index] as QuestionControlWPF : null;
        }

        /// <summary>The visible question before the given one (the last one of the section for null).</summary>
        public QuestionControlWPF GetQuestionPreviousTo(QuestionControlWPF question)
        {
            QuestionControlWPF previous = null;
            foreach (QuestionControlWPF candidate in GetQuestionControls())
            {
                if (candidate == question)
                {
                    return previous;
                }
                previous = candidate;
            }
            return question == null ? previous : null;
        }
    }
}
