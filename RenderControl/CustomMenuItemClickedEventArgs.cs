using System;

namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// Tells which custom context menu item was clicked.
    /// </summary>
    public class CustomMenuItemClickedEventArgs : EventArgs
    {
        public CustomMenuItemClickedEventArgs(RenderControlCustomMenuItem MenuItem)
        {
            this.MenuItem = MenuItem;
        }

        public RenderControlCustomMenuItem MenuItem { get; private set; }
    }
}
