// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): the enumerations the attribute display form (034) and the SKU entry form (041) use.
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

    public enum iGRowSelectionInCellModeTypes { None, FocusedCell, EntireRow, MultipleRows }

    public enum iGSelectionMode { One, MultiSimple, MultiExtended, MultiRangeExtended }

    [System.Flags]
    public enum iGTreeButtonState { Hidden = 0, Visible = 1, Expanded = 2 }

    public enum iGRowType { Normal, ManualGroupRow }

    [System.Flags]
    public enum iGCellTypeFlags { NotSet = 0, ComboPreferValue = 1, NoTextEdit = 2 }

    public enum iGSortType { NotSet, None, ByValue, ByText }

    [System.Flags]
    public enum iGCustomDrawFlags { None = 0, Background = 1, Foreground = 2 }

    /// <summary>What PerformAction does to the current cell.</summary>
    [System.Flags]
    public enum iGActions { Default = 0, MoveRight = 1, MoveCurCellAround = 2, CancelEditOrSelection = 4 }

    public enum iGControlState { Normal, Hot, Pressed }

    public enum iGRowHdrGlyph { None, CurCell, Error, ErrorCurCell }

    public enum iGEditResult { Default, Proceed, Cancel }
}
