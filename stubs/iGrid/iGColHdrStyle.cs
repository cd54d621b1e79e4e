// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): the look of a column header.
using System.Windows.Forms;

namespace TenTec.Windows.iGridLib
{
    public class iGColHdrStyle
    {
        public iGColHdrStyle() { }

        /// <summary>A style made by the designer (the flag is kept for the designer's calls).</summary>
        public iGColHdrStyle(bool Design) { }

        public iGStringFormatFlags TextFormatFlags { get; set; }
        public iGStringTrimming TextTrimming { get; set; }
        public iGContentAlignment TextAlign { get; set; }
        public iGContentAlignment ImageAlign { get; set; }
        public ImageList ImageList { get; set; }
    }
}
