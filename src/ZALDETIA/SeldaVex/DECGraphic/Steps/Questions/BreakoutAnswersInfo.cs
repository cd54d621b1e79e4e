// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.UI;

namespace ZALDETIA.SeldaVex.DECGraphic.Steps.Questions
{
    /// <summary>The answers worked out for one unit of a differs question, and whether their images still have to be loaded.</summary>
    public class BreakoutAnswersInfo
    {
        public BreakoutAnswersInfo(bool LoadImages, List<BaseAnswerControlWPF> NewAnswers)
        {
            this.LoadImages = LoadImages;
            this.NewAnswers = NewAnswers;
        }

        public bool LoadImages { get; private set; }
        public List<BaseAnswerControlWPF> NewAnswers { get; private set; }
    }
}
