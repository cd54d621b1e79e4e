// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>An answer the user can pick in the WPF configurator (a tile, a button, a grid cell).</summary>
    public interface ISelectedAnswerWPF
    {
        AnswerTag AnswerTag { get; set; }
        QuestionInformation AlternateQuestionSource { get; set; }
        /// <summary>The answer is the question's current answer.</summary>
        bool Selected { get; set; }
        bool IsMouseOverInfoLinkImage();
        void DisplayAsPressed();
        void DisplayAsUnpressed();
    }
}
