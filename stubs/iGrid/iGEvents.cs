// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): the events the attribute display form (034) handles.
using System;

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
}
