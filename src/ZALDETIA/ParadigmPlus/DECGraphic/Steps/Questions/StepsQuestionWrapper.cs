// Missing type of part 016 (the WPF configurator controls), written from its callers: the frame around one question
// of a step. It shows the question, its limitations and its answer controls, and tells the configurator when the
// user asks to see the question's units in the drawing or to break the question out per unit ("differs").
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.SeldaVex.DECGraphic.Steps.Questions;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps.Questions
{
    public class StepsQuestionWrapper : UserControl
    {
        private readonly StackPanel stackPanelLimitations = new StackPanel();
        private readonly StackPanel stackPanelChildren = new StackPanel();
        private readonly List<Guid> _unitIDsForDrawing;
        private Dictionary<int, List<Guid>> _unitIDsForDrawingByBreakoutIndex;

        public event EventHandler DiffersClicked;
        public event EventHandler<UpdateDrawingClickedEventArgs> UpdateDrawing;

        public StepsQuestionWrapper(QuestionInformation question, CombinedProductSelectionAndDECConfiguration configInfo,
            Collection<ResourceDictionary> mergedDictionaries, System.Windows.Window parentWindow, List<Guid> unitIDsForDrawing)
        {
            if (mergedDictionaries != null)
            {
                foreach (ResourceDictionary dictionary in mergedDictionaries)
                {
                    Resources.MergedDictionaries.Add(dictionary);
                }
            }
            CurrentQuestion = question;
            _unitIDsForDrawing = unitIDsForDrawing;

            DockPanel header = new DockPanel();
            if (question.SubQuestions == null || question.SubQuestions.Count == 0)
            {
                Button butDiffers = new Button { Content = "...", ToolTip = question.QuestionText };
                DockPanel.SetDock(butDiffers, Dock.Right);
                butDiffers.Click += (sender, e) => DiffersClicked?.Invoke(this, EventArgs.Empty);
                header.Children.Add(butDiffers);
            }
            header.Children.Add(new TextBlock { Text = question.QuestionText, TextWrapping = TextWrapping.Wrap });

            StackPanel content = new StackPanel();
            content.Children.Add(header);
            content.Children.Add(stackPanelLimitations);
            content.Children.Add(stackPanelChildren);
            Content = content;
            MouseEnter += (sender, e) => RaiseUpdateDrawing(_unitIDsForDrawing);
        }

        public QuestionInformation CurrentQuestion { get; private set; }

        /// <summary>The question of the frame last answered (the question itself, or one unit's breakout of it).</summary>
        public QuestionInformation SelectedQuestion { get; set; }

        public IEnumerable<UIElement> GetChildControls()
        {
            return stackPanelChildren.Children.OfType<UIElement>();
        }

        public void AddChildControl(UIElement control)
        {
            stackPanelChildren.Children.Add(control);
        }

        public void AddLimitation(Limitations limitation)
        {
            stackPanelLimitations.Children.Add(new TextBlock
            {
                Text = limitation.Message,
                TextWrapping = TextWrapping.Wrap,
                Foreground = limitation.IsHardStop ? Brushes.Red : Brushes.DarkOrange
            });
        }

        /// <summary>Adds the per-unit answer control of a differs question; picking a unit shows that unit in the drawing.</summary>
        public void AddDiffersMultiChoiceControl(StepsDiffersMultiChoiceUnitWithAnswer control, Dictionary<int, List<Guid>> unitIDsForDrawingByBreakoutIndex)
        {
            _unitIDsForDrawingByBreakoutIndex = unitIDsForDrawingByBreakoutIndex;
            control.DiffersBreakoutSelected += DiffersControl_DiffersBreakoutSelected;
            stackPanelChildren.Children.Add(control);
        }

        private void DiffersControl_DiffersBreakoutSelected(object sender, DiffersBreakoutSelectedEventArgs e)
        {
            List<Guid> unitIDs;
            if (!e.FromInitialLoad && _unitIDsForDrawingByBreakoutIndex != null && _unitIDsForDrawingByBreakoutIndex.TryGetValue(e.BreakoutIndex, out unitIDs))
            {
                RaiseUpdateDrawing(unitIDs);
            }
        }

        private void RaiseUpdateDrawing(List<Guid> unitIDs)
        {
            if (unitIDs != null && unitIDs.Count > 0)
            {
                UpdateDrawing?.Invoke(this, new UpdateDrawingClickedEventArgs { UnitIDsForDrawing = unitIDs });
            }
        }
    }
}
