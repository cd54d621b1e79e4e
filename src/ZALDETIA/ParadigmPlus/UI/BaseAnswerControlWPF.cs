// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>Base of the answer tiles of the WPF configurator: its tag, the question it answers and its look.</summary>
    public class BaseAnswerControlWPF : UserControl, ISelectedAnswerWPF
    {
        public AnswerTag AnswerTag { get; set; }
        public QuestionInformation AlternateQuestionSource { get; set; }

        /// <summary>The image that opens the answer's info link (null: the answer shows none).</summary>
        public Image InfoLinkImage { get; set; }

        /// <summary>Drawn pressed (between mouse down and up on the tile).</summary>
        public bool IsPressed { get; private set; }

        public bool IsMouseOverInfoLinkImage()
        {
            return InfoLinkImage != null && InfoLinkImage.IsMouseOver;
        }

        public void DisplayAsPressed()
        {
            IsPressed = true;
            Opacity = 0.7;
        }

        public void DisplayAsUnpressed()
        {
            IsPressed = false;
            Opacity = 1.0;
        }

        private bool m_bSelected;

        /// <summary>The answer is the question's current answer (drawn with a thick border).</summary>
        public bool Selected
        {
            get { return m_bSelected; }
            set
            {
                m_bSelected = value;
                BorderThickness = new Thickness(value ? 3 : 1);
                BorderBrush = value ? SystemColors.HighlightBrush : SystemColors.ControlDarkBrush;
            }
        }

        /// <summary>Drawn as the keyboard-focused answer of the list.</summary>
        public void DisplayAsFocused()
        {
            Background = SystemColors.HighlightBrush;
            Foreground = SystemColors.HighlightTextBrush;
        }

        public void DisplayAsUnfocused()
        {
            ClearValue(BackgroundProperty);
            ClearValue(ForegroundProperty);
        }

        public void SetFocus()
        {
            Focusable = true;
            Focus();
        }

        /// <summary>Applies the configurator's themed styles to the tile.</summary>
        public void SetStyles(ResourceDictionary styles)
        {
            if (styles != null && !Resources.MergedDictionaries.Contains(styles))
            {
                Resources.MergedDictionaries.Add(styles);
            }
        }
    }
}
