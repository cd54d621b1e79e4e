// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): the events the attribute display form (034) and the SKU entry form (041) handle.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TenTec.Windows.iGridLib
{
    /// <summary>A cell of the grid by row and column index.</summary>
    public class iGCellEventArgs : EventArgs
    {
        public iGCellEventArgs(int RowIndex, int ColIndex)
        {
            this.RowIndex = RowIndex;
            this.ColIndex = ColIndex;
        }

        public int RowIndex { get; private set; }
        public int ColIndex { get; private set; }
    }

    /// <summary>A cell whose edited value was stored.</summary>
    public class iGAfterCommitEditEventArgs : iGCellEventArgs
    {
        public iGAfterCommitEditEventArgs(int RowIndex, int ColIndex) : base(RowIndex, ColIndex) { }
    }

    public class iGCellClickEventArgs : iGCellEventArgs
    {
        public iGCellClickEventArgs(int RowIndex, int ColIndex) : base(RowIndex, ColIndex) { }
    }

    public class iGCellDoubleClickEventArgs : iGCellEventArgs
    {
        public iGCellDoubleClickEventArgs(int RowIndex, int ColIndex) : base(RowIndex, ColIndex) { }
    }

    public class iGCellMouseEnterLeaveEventArgs : iGCellEventArgs
    {
        public iGCellMouseEnterLeaveEventArgs(int RowIndex, int ColIndex) : base(RowIndex, ColIndex) { }
        public iGCellMouseEnterLeaveEventArgs(int RowIndex, int ColIndex, Rectangle Bounds) : base(RowIndex, ColIndex) { this.Bounds = Bounds; }
        public Rectangle Bounds { get; private set; }
    }

    public class iGColOrderChangedEventArgs : EventArgs
    {
        public iGColOrderChangedEventArgs(int ColIndex) { this.ColIndex = ColIndex; }
        public int ColIndex { get; private set; }
    }

    public delegate void iGAfterCommitEditEventHandler(object sender, iGAfterCommitEditEventArgs e);
    public delegate void iGCellClickEventHandler(object sender, iGCellClickEventArgs e);
    public delegate void iGCellDoubleClickEventHandler(object sender, iGCellDoubleClickEventArgs e);
    public delegate void iGCellMouseEnterLeaveEventHandler(object sender, iGCellMouseEnterLeaveEventArgs e);
    public delegate void iGColOrderChangedEventHandler(object sender, iGColOrderChangedEventArgs e);

    public class iGBeforeCommitEditEventArgs : iGCellEventArgs
    {
        public iGBeforeCommitEditEventArgs(int RowIndex, int ColIndex, object NewValue) : base(RowIndex, ColIndex) { this.NewValue = NewValue; }
        public object NewValue { get; set; }
        public iGEditResult Result { get; set; }
    }

    public class iGRequestEditEventArgs : iGCellEventArgs
    {
        public iGRequestEditEventArgs(int RowIndex, int ColIndex) : base(RowIndex, ColIndex) { }
        public bool DoDefault { get; set; } = true;
    }

    public class iGCurCellChangeRequestEventArgs : iGCellEventArgs
    {
        public iGCurCellChangeRequestEventArgs(int RowIndex, int ColIndex) : base(RowIndex, ColIndex) { }
        public bool DoDefault { get; set; } = true;
    }

    public class iGRequestAutoCompleteControlEventArgs : iGCellEventArgs
    {
        public iGRequestAutoCompleteControlEventArgs(int RowIndex, int ColIndex) : base(RowIndex, ColIndex) { }
        /// <summary>The list whose items the cell's text box suggests.</summary>
        public iGDropDownList Control { get; set; }
    }

    public class iGTextBoxKeyPressEventArgs : iGCellEventArgs
    {
        public iGTextBoxKeyPressEventArgs(int RowIndex, int ColIndex, char KeyChar) : base(RowIndex, ColIndex) { this.KeyChar = KeyChar; }
        public char KeyChar { get; private set; }
        public bool Handled { get; set; }
    }

    public class iGTextBoxFilterCharEventArgs : iGCellEventArgs
    {
        public iGTextBoxFilterCharEventArgs(int RowIndex, int ColIndex, char Char) : base(RowIndex, ColIndex) { this.Char = Char; }
        public char Char { get; set; }
    }

    public class iGRowHdrClickEventArgs : EventArgs
    {
        public iGRowHdrClickEventArgs(int RowIndex) { this.RowIndex = RowIndex; }
        public int RowIndex { get; private set; }
    }

    /// <summary>Handed when a cell, a row header or a level indent is drawn by the form: where, and on what.</summary>
    public class iGCustomDrawEventArgs : EventArgs
    {
        public iGCustomDrawEventArgs(Graphics Graphics, int RowIndex, int ColIndex, Rectangle Bounds)
        {
            this.Graphics = Graphics;
            this.RowIndex = RowIndex;
            this.ColIndex = ColIndex;
            this.Bounds = Bounds;
        }
        public Graphics Graphics { get; private set; }
        public int RowIndex { get; private set; }
        public int ColIndex { get; private set; }
        public Rectangle Bounds { get; private set; }
        public bool DoDefault { get; set; } = true;
    }

    public class iGCustomDrawCellEventArgs : iGCustomDrawEventArgs
    {
        public iGCustomDrawCellEventArgs(Graphics Graphics, int RowIndex, int ColIndex, Rectangle Bounds, iGControlState State) : base(Graphics, RowIndex, ColIndex, Bounds) { this.State = State; }
        public iGControlState State { get; private set; }
    }

    public class iGCustomDrawRowHdrForegroundEventArgs : iGCustomDrawEventArgs
    {
        public iGCustomDrawRowHdrForegroundEventArgs(Graphics Graphics, int RowIndex, Rectangle Bounds) : base(Graphics, RowIndex, -1, Bounds) { }
        public Rectangle GlyphAreaBounds { get { return Bounds; } }
    }

    public class iGCustomDrawLevelIndentPartEventArgs : iGCustomDrawEventArgs
    {
        public iGCustomDrawLevelIndentPartEventArgs(Graphics Graphics, int RowIndex, int PartIndex, Rectangle Bounds) : base(Graphics, RowIndex, 0, Bounds) { this.PartIndex = PartIndex; }
        public int PartIndex { get; private set; }
    }

    public class iGSelectedItemChangedEventArgs : EventArgs
    {
        public iGSelectedItemChangedEventArgs(object SelectedItem) { this.SelectedItem = SelectedItem; }
        public object SelectedItem { get; private set; }
    }

    public delegate void iGBeforeCommitEditEventHandler(object sender, iGBeforeCommitEditEventArgs e);
    public delegate void iGRequestEditEventHandler(object sender, iGRequestEditEventArgs e);
    public delegate void iGCurCellChangeRequestEventHandler(object sender, iGCurCellChangeRequestEventArgs e);
    public delegate void iGRequestAutoCompleteControlEventHandler(object sender, iGRequestAutoCompleteControlEventArgs e);
    public delegate void iGTextBoxKeyPressEventHandler(object sender, iGTextBoxKeyPressEventArgs e);
    public delegate void iGTextBoxFilterCharEventHandler(object sender, iGTextBoxFilterCharEventArgs e);
    public delegate void iGRowHdrClickEventHandler(object sender, iGRowHdrClickEventArgs e);
    public delegate void iGCustomDrawCellEventHandler(object sender, iGCustomDrawCellEventArgs e);
    public delegate void iGCustomDrawRowHdrForegroundEventHandler(object sender, iGCustomDrawRowHdrForegroundEventArgs e);
    public delegate void iGCustomDrawLevelIndentPartEventHandler(object sender, iGCustomDrawLevelIndentPartEventArgs e);
    public delegate void iGSelectedItemChangedEventHandler(object sender, iGSelectedItemChangedEventArgs e);
}
