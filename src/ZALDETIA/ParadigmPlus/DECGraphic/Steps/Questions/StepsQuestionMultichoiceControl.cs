// Missing type of part 016 (the WPF configurator controls), written from its callers: the answer list of one
// multiple-choice question in the step-by-step configurator. It shows the answer tiles handed to it and passes a
// picked tile on to its host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps.Questions
{
    /// <summary>
    /// Lays out answer tiles that the caller built and handed in, and turns a press and release on
    /// the same tile into SelectAnswer. Hovering a tile raises PreviewAnswerDrawing, and losing
    /// focus raises AnswerListLostFocus.
    /// </summary>
    public class StepsQuestionMultichoiceControl : UserControl
    {
        /// <summary>
        /// The control's only content; RefreshQuestionAnswers replaces all of its children each
        /// time.
        /// </summary>
        private readonly WrapPanel wrapPanelAnswers = new WrapPanel();
        private readonly CombinedProductSelectionAndDECConfiguration _configInfo;
        private readonly bool _smallIcons;
        /// <summary>
        /// The tile under the last left-button press, cleared on each release over a tile; it ties
        /// a release to its press, so dragging from one tile to another selects nothing.
        /// </summary>
        private BaseAnswerControlWPF _mouseDownAnswer;

        public event AnswerListLostFocusEventHandler AnswerListLostFocus;
        public event PreviewAnswerDrawingEventHandler PreviewAnswerDrawing;
        public event SelectAnswerEventHandler SelectAnswer;
        public event QuoteClonedEventHandler QuoteCloned;

        public StepsQuestionMultichoiceControl(QuestionSectionInformation productSelectionSection, SubconfiguratorContextInformation subConfigInfo,
            CombinedProductSelectionAndDECConfiguration configInfo, QuestionInformation question, ref Favorites favorites, AWindowGroup windowGroup,
            NumericDisplayParameters numericDisplayParameters, ComputedSizeInformation computedSizeInformation, CurrentConfiguratorState currentConfiguratorState,
            bool productSelectionIsForChangeWorkflow, AddFormBusinessLogic addFormBusinessLogic, MullingSiteList mullingSitesForChangeWorkflow,
            int selectedWindowsetIndex, Dictionary<int, HashSet<int>> restrictToWindowsets, bool isDiffersAnswerList, bool smallIcons,
            Collection<ResourceDictionary> mergedDictionaries, System.Windows.Window parentWindow)
        {
            // Dictionaries are appended as given, in order, with no check for ones already merged.
            if (mergedDictionaries != null)
            {
                foreach (ResourceDictionary dictionary in mergedDictionaries)
                {
                    Resources.MergedDictionaries.Add(dictionary);
                }
            }
            _configInfo = configInfo;
            _smallIcons = smallIcons;
            SelectedQuestion = question;
            Content = wrapPanelAnswers;
            // In WPF, LostFocus bubbles, so this also fires when a focused element inside one of
            // the tiles loses focus.
            LostFocus += (sender, e) => AnswerListLostFocus?.Invoke(this, e);
        }

        /// <summary>The question whose answers are shown.</summary>
        public QuestionInformation SelectedQuestion { get; private set; }

        /// <summary>Shows the given answer tiles for the question (the tiles were built, priced and imaged by the caller).</summary>
        public void RefreshQuestionAnswers(QuestionInformation question, List<BaseAnswerControlWPF> answers, bool loadImages, clsQuotation clonedQuote,
            CustomerPricingOutput currentCustomerPricing, DimensionList tipToTipDimensionList, WindowGroupCloneSnapshot windowGroupCloneSnapshot,
            IAppDataAccess clonedDataAccess, bool doPriceDiffs, List<Guid> selectedImageIDs, List<QuestionSectionInformation> questionSections)
        {
            // SelectedQuestion changes even when answers is null, which leaves an empty panel for
            // the new question.
            SelectedQuestion = question;
            // Handlers are detached before clearing, so a tile shown again later does not fire
            // twice, and the old tiles drop their references to this control.
            foreach (BaseAnswerControlWPF old in wrapPanelAnswers.Children.OfType<BaseAnswerControlWPF>())
            {
                old.PreviewMouseLeftButtonDown -= Answer_MouseDown;
                old.PreviewMouseLeftButtonUp -= Answer_MouseUp;
                old.MouseEnter -= Answer_MouseEnter;
            }
            wrapPanelAnswers.Children.Clear();
            if (answers == null)
            {
                return;
            }
            foreach (BaseAnswerControlWPF answer in answers)
            {
                if (_smallIcons)
                {
                    // LayoutTransform halves the size the wrap panel lays out, so a 200 by 120
                    // tile takes 100 by 60.
                    answer.LayoutTransform = new System.Windows.Media.ScaleTransform(0.5, 0.5);
                }
                // Preview events tunnel down to the tile before it handles the click itself, so a
                // press still registers even if the tile marks the event handled.
                answer.PreviewMouseLeftButtonDown += Answer_MouseDown;
                answer.PreviewMouseLeftButtonUp += Answer_MouseUp;
                answer.MouseEnter += Answer_MouseEnter;
                wrapPanelAnswers.Children.Add(answer);
            }
            // QuoteCloned is raised only when price differences were asked for and a cloned quote
            // was given, after the tiles are in place.
            if (doPriceDiffs && clonedQuote != null)
            {
                QuoteCloned?.Invoke(this, new QuoteClonedEventArgs { Quote = clonedQuote });
            }
        }

        /// <summary>Picks the answer when the list holds exactly one.</summary>
        public void SelectAnswerIfOnlyAvailable()
        {
            List<BaseAnswerControlWPF> answers = wrapPanelAnswers.Children.OfType<BaseAnswerControlWPF>().ToList();
            // Only exactly one tile triggers a pick; zero or several raise nothing. The event
            // carries SelectedQuestion and not the tile's AlternateQuestionSource, unlike a click.
            if (answers.Count == 1)
            {
                SelectAnswer?.Invoke(this, new SelectAnswerEventArgs(answers[0], SelectedQuestion));
            }
        }

        private void Answer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on something that is not an answer tile leaves the field null, so the
            // release that follows selects nothing.
            _mouseDownAnswer = sender as BaseAnswerControlWPF;
            _mouseDownAnswer?.DisplayAsPressed();
        }

        private void Answer_MouseUp(object sender, MouseButtonEventArgs e)
        {
            BaseAnswerControlWPF answer = sender as BaseAnswerControlWPF;
            if (_mouseDownAnswer != null)
            {
                // The pressed look is undone on any release over a tile, including a tile other
                // than the pressed one.
                _mouseDownAnswer.DisplayAsUnpressed();
            }
            // A click counts only when released on the tile it was pressed on, and not on its info link.
            if (answer != null && answer == _mouseDownAnswer && !answer.IsMouseOverInfoLinkImage())
            {
                // When a tile has an AlternateQuestionSource, it takes precedence over
                // SelectedQuestion, so that tile answers that other question.
                SelectAnswer?.Invoke(this, new SelectAnswerEventArgs(answer, answer.AlternateQuestionSource ?? SelectedQuestion));
            }
            _mouseDownAnswer = null;
        }

        private void Answer_MouseEnter(object sender, MouseEventArgs e)
        {
            // Raised with empty arguments each time the pointer enters any tile; the receiver gets
            // this control as the sender, not the tile.
            PreviewAnswerDrawing?.Invoke(this, new PreviewAnswerDrawingEventArgs());
        }
    }
}
