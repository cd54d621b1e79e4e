// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>An answer shown as a button (the looks of the enter-by-look workflow).</summary>
    public class BaseAnswerButtonWPF : Button, ISelectedAnswerWPF
    {
        public AnswerTag AnswerTag { get; set; }
        public QuestionInformation AlternateQuestionSource { get; set; }

        /// <summary>Drawn pressed (the look currently chosen, or between mouse down and up).</summary>
        public bool IsPressed { get; private set; }

        /// <summary>A button shows no info link image.</summary>
        public bool IsMouseOverInfoLinkImage()
        {
            return false;
        }

        public void DisplayAsPressed()
        {
            IsPressed = true;
            FontWeight = FontWeights.Bold;
        }

        public void DisplayAsUnpressed()
        {
            IsPressed = false;
            FontWeight = FontWeights.Normal;
        }

        /// <summary>The look is the question's current answer.</summary>
        public bool Selected { get; set; }

        public void SetFocus()
        {
            Focus();
        }

        /// <summary>Applies the configurator's themed styles to the button.</summary>
        public void SetStyles(ResourceDictionary styles)
        {
            if (styles != null && !Resources.MergedDictionaries.Contains(styles))
            {
                Resources.MergedDictionaries.Add(styles);
            }
        }
    }
}
