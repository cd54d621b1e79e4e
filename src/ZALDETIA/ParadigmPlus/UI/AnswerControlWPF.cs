// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.DECGraphic;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>An answer tile: image, answer text and price.</summary>
    public class AnswerControlWPF : BaseAnswerControlWPF
    {
        public readonly Border brdImage = new Border();
        public readonly Border brdAnswerText = new Border();
        public readonly Border brdAnswerPrice = new Border();
        private readonly Image imgAnswer = new Image { Stretch = Stretch.Uniform };
        private readonly TextBlock tbUnitDescriptor = new TextBlock { FontWeight = FontWeights.Bold, Visibility = Visibility.Collapsed };
        private readonly TextBlock tbAnswerText = new TextBlock { TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center };
        private readonly TextBlock tbAnswerPrice = new TextBlock { TextAlignment = TextAlignment.Center };
        private readonly StackPanel stackPanelIcons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        private readonly CombinedProductSelectionAndDECConfiguration m_oConfiguration;
        private readonly bool m_bDisplayHover;
        private readonly bool m_bForUnitSelection;

        public AnswerControlWPF(CombinedProductSelectionAndDECConfiguration configuration, bool displayHover)
            : this(configuration, displayHover, false, null, null, null, null)
        {
        }

        /// <summary>A tile for the answer (an empty tile when the answer is null: it keeps a unit's place in a differs row).</summary>
        public AnswerControlWPF(CombinedProductSelectionAndDECConfiguration configuration, bool displayHover, bool forUnitSelection,
            AnswerTag answerTag, QuestionInformation question, ImageSource image, string priceText)
        {
            m_oConfiguration = configuration;
            m_bDisplayHover = displayHover;
            m_bForUnitSelection = forUnitSelection;
            brdImage.Child = imgAnswer;
            brdAnswerText.Child = tbAnswerText;
            brdAnswerPrice.Child = tbAnswerPrice;
            StackPanel panel = new StackPanel();
            panel.Children.Add(tbUnitDescriptor);
            panel.Children.Add(stackPanelIcons);
            panel.Children.Add(brdImage);
            panel.Children.Add(brdAnswerText);
            panel.Children.Add(brdAnswerPrice);
            Content = panel;
            Question = question;
            AnswerTag = answerTag;
            AnswerImage = image;
            AnswerPriceText = priceText;
            if (answerTag != null)
            {
                tbAnswerText.Text = answerTag.AnswerText;
            }
            // A tile made before its answer was set shows the answer's text once it is on screen.
            Loaded += (sender, e) =>
            {
                if (string.IsNullOrEmpty(tbAnswerText.Text) && AnswerTag != null)
                {
                    tbAnswerText.Text = AnswerTag.AnswerText;
                }
            };
            if (displayHover)
            {
                MouseEnter += (sender, e) => brdImage.BorderThickness = new Thickness(1);
                MouseLeave += (sender, e) => brdImage.BorderThickness = new Thickness(0);
                brdImage.BorderBrush = SystemColors.HighlightBrush;
            }
        }

        /// <summary>The question the tile answers.</summary>
        public QuestionInformation Question { get; set; }

        /// <summary>The text typing in the answer box matches against (the product's display name).</summary>
        public string AnswerTextForAutoComplete { get; set; }

        public ImageSource AnswerImage
        {
            get { return imgAnswer.Source; }
            set { imgAnswer.Source = value; }
        }

        public string AnswerPriceText
        {
            get { return tbAnswerPrice.Text; }
            set
            {
                tbAnswerPrice.Text = value;
                brdAnswerPrice.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>A copy of the tile (same answer, question, image and price), e.g. for a unit of a differs row.</summary>
        public AnswerControlWPF Clone()
        {
            AnswerControlWPF copy = new AnswerControlWPF(m_oConfiguration, m_bDisplayHover, m_bForUnitSelection, AnswerTag, Question, AnswerImage, AnswerPriceText);
            copy.AlternateQuestionSource = AlternateQuestionSource;
            copy.AnswerTextForAutoComplete = AnswerTextForAutoComplete;
            copy.tbAnswerText.Text = tbAnswerText.Text;
            return copy;
        }

        /// <summary>Sizes the tile's image square; marketing text below the image gets twice the text height.</summary>
        public void SetOverallSize(int imageSize, bool hasMarketingText)
        {
            if (imageSize <= 0)
            {
                return;
            }
            imgAnswer.Width = imageSize;
            imgAnswer.Height = imageSize;
            Width = imageSize + 10;
            tbAnswerText.MaxHeight = hasMarketingText ? double.PositiveInfinity : tbAnswerText.FontSize * 3;
        }

        /// <summary>Labels the tile with the unit it stands for (a differs row, e.g. "A:").</summary>
        public void SetUnitDescriptor(string descriptor)
        {
            tbUnitDescriptor.Text = descriptor;
            tbUnitDescriptor.Visibility = string.IsNullOrEmpty(descriptor) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>Applies the host's dictionaries (the unit-selection tile styles) to the tile.</summary>
        public void ApplyDictionaryStylesForUnitSelectionAnswer(Collection<ResourceDictionary> mergedDictionaries)
        {
            if (mergedDictionaries == null)
            {
                return;
            }
            foreach (ResourceDictionary dictionary in mergedDictionaries)
            {
                SetStyles(dictionary);
            }
        }

        /// <summary>Once on screen, the tile takes the size measured for tiles of its kind, so a row of tiles lines up.</summary>
        public void AfterAddedToUI(ComputedSizeInformation computedSizeInformation)
        {
            if (computedSizeInformation == null)
            {
                return;
            }
            string key = m_bForUnitSelection ? "UnitSelectionAnswer" : "Answer";
            Size size;
            if (computedSizeInformation.TryGetValue(key, out size))
            {
                MinWidth = size.Width;
                MinHeight = size.Height;
            }
            else
            {
                Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                computedSizeInformation[key] = DesiredSize;
            }
        }

        public void AddIcon(ImageTypes imageType, string toolTip)
        {
            TextBlock icon = new TextBlock { Text = "!", FontWeight = FontWeights.Bold, ToolTip = toolTip };
            if (imageType == ImageTypes.HardStop)
            {
                icon.Foreground = Brushes.Red;
            }
            stackPanelIcons.Children.Add(icon);
        }
    }
}
