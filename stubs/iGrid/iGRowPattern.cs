// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): the description of a row that Rows.Add and Rows.Insert create, and of a cell.
namespace TenTec.Windows.iGridLib
{
    public class iGRowPattern
    {
        public string Key { get; set; }
        public int Height { get; set; } = -1;
        public iGCellStyle CellStyle { get; set; }
        public int Level { get; set; }
        public iGTreeButtonState TreeButton { get; set; }
        public iGRowType Type { get; set; }
        public bool Selectable { get; set; } = true;

        public iGRowPattern Clone()
        {
            return (iGRowPattern)MemberwiseClone();
        }
    }

    public class iGCellPattern
    {
        public iGCellStyle Style { get; set; }
    }
}
