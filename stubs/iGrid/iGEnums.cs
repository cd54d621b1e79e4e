// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): the enumerations the attribute display form (034) sets.
namespace TenTec.Windows.iGridLib
{
    /// <summary>A three-state flag: NotSet takes the value from the column or grid.</summary>
    public enum iGBool { NotSet, True, False }

    public enum iGCellType { NotSet, Text, CheckBox }

    public enum iGContentAlignment { NotSet, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    [System.Flags]
    public enum iGStringFormatFlags { None = 0, NoWrap = 1 }

    public enum iGStringTrimming { None, Character, Word, EllipsisCharacter, EllipsisWord }

    public enum iGRowResizeMode { None, Enabled }

    public enum iGRowSelectionInCellModeTypes { None, FocusedCell, EntireRow }

    public enum iGSelectionMode { One, MultiSimple, MultiExtended, MultiRangeExtended }
}
