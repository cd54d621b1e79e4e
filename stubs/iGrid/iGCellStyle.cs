// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): a cell style shared by cells, rows and columns.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TenTec.Windows.iGridLib
{
    /// <summary>How cells look and behave; unset values come from the next style (cell, row, column).</summary>
    public class iGCellStyle
    {
        public iGCellStyle() { }

        /// <summary>A style made by the designer (the flag is kept for the designer's calls).</summary>
        public iGCellStyle(bool Design) { }

        public Color BackColor { get; set; } = Color.Empty;
        public Font Font { get; set; }
        public ImageList ImageList { get; set; }
        public iGContentAlignment ImageAlign { get; set; }
        public iGContentAlignment TextAlign { get; set; }
        public iGCellType Type { get; set; }
        public iGBool SingleClickEdit { get; set; }
        public iGBool ReadOnly { get; set; }
        public Type ValueType { get; set; }
        public iGDropDownList DropDownControl { get; set; }
        public iGCellTypeFlags TypeFlags { get; set; }
        public iGBool Selectable { get; set; }
        public iGCustomDrawFlags CustomDrawFlags { get; set; }
    }
}
