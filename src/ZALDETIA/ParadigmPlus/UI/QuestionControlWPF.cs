// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>A question of a configurator section: its information and its header.</summary>
    public class QuestionControlWPF : UserControl
    {
        public QuestionInformation QuestionInfo { get; set; }
        public QuestionHeaderControlWPF ParentSection { get; set; }

        /// <summary>The controls of the question's per-unit (differs) breakout questions.</summary>
        public List<QuestionControlWPF> DiffersBreakoutQuestions { get; } = new List<QuestionControlWPF>();

        /// <summary>The image that opens the question's info link (null: the question shows none).</summary>
        public Image InfoLinkImage { get; set; }

        public bool IsMouseOverInfoLinkImage()
        {
            return InfoLinkImage != null && InfoLinkImage.IsMouseOver;
        }
    }
}
