// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>An answer cell of the width by height answer grid.</summary>
    public class GridAnswerControlWPF : BaseAnswerControlWPF
    {
        public GridAnswerControlWPF(AnswerGridDimensionTypes DimensionType, AnswerGridCell Cell, AnswerBorder WidthHeader, AnswerBorder HeightHeader)
        {
            this.DimensionType = DimensionType;
            this.Cell = Cell;
            this.WidthHeader = WidthHeader;
            this.HeightHeader = HeightHeader;
        }

        public AnswerGridDimensionTypes DimensionType { get; private set; }
        public AnswerGridCell Cell { get; private set; }
        public AnswerBorder WidthHeader { get; private set; }
        public AnswerBorder HeightHeader { get; private set; }
    }
}
