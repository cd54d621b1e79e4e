// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): a column as the designer describes it.
namespace TenTec.Windows.iGridLib
{
    /// <summary>The description of a column that iGrid.Cols.AddRange adds.</summary>
    public class iGColPattern
    {
        public string Key { get; set; }
        public object Text { get; set; }
        public int Width { get; set; } = 100;
        public iGCellStyle CellStyle { get; set; }
        public iGColHdrStyle ColHdrStyle { get; set; }
    }
}
