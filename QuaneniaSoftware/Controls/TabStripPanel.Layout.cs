// The layout and mouse-down half of the TabStripPanel partial, written from the calls and fields of
// TabStripPanel.cs (RecalculateBounds, CalculateButtonPositions, and the mouse-down state that
// OnMouseMove, OnMouseUp, OnDoubleClick and OnDragDrop read).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.Controls
{
	public sealed partial class TabStripPanel
	{
		#region CalculateButtonPositions
		/// <summary>
		/// Places the DocumentList buttons at the far end of the strip (close button last) and sets
		/// the tab area to the space before them. Other styles have no buttons and use the whole
		/// client area.
		/// </summary>
		private void CalculateButtonPositions()
		{
			if (this.style == TabStripPanelStyle.DocumentList)
			{
				int top = (this.ClientSize.Height - ButtonLength) / 2;
				int right = this.ClientSize.Width - this.indent;
				if (this.closeButton)
				{
					this.closeButtonBounds = new Rectangle(right - ButtonLength, top, ButtonLength, ButtonLength);
					right = this.closeButtonBounds.Left;
				}
				else
					this.closeButtonBounds = Rectangle.Empty;
				this.rightButtonBounds = new Rectangle(right - ButtonLength, top, ButtonLength, ButtonLength);
				this.leftButtonBounds = new Rectangle(this.rightButtonBounds.Left - ButtonLength, top, ButtonLength, ButtonLength);
				this.tabAreaWidth = this.leftButtonBounds.Left - this.indent;
			}
			else
			{
				this.closeButtonBounds = this.leftButtonBounds = this.rightButtonBounds = Rectangle.Empty;
				this.tabAreaWidth = this.ClientSize.Width;
			}
			this.tabAreaHeight = this.ClientSize.Height;
			this.SetButtonEnabledStates();
		}
		#endregion

		#region OnMouseDown
		/// <summary>
		/// Raises the <see cref="TabStripPanel.MouseDown"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Kept for the double-click and drag tests, which compare against the press point.
			this.mouseDownLocation = new Point(e.X, e.Y);

			if (e.Button == MouseButtons.Left)
			{
				if ((this.style == TabStripPanelStyle.DocumentList) && (this.leftButtonOver || this.rightButtonOver || this.closeButtonOver))
				{
					// A button acts on release (OnMouseUp); the capture brings the release here.
					this.leftButtonPressed = this.leftButtonOver;
					this.rightButtonPressed = this.rightButtonOver;
					this.closeButtonPressed = this.closeButtonOver;
					this.Capture = true;
					this.Invalidate(Rectangle.Union(Rectangle.Union(this.leftButtonBounds, this.rightButtonBounds), this.closeButtonBounds));
				}
				else
				{
					int index = this.HitTest(this.mouseDownLocation);
					if (index != -1)
					{
						this.SelectedIndex = index;
						// The drag source; OnMouseMove starts the drag once the pointer moves far enough.
						this.dragIndex = index;
					}
				}
			}

			base.OnMouseDown(e);
		}
		#endregion

		#region RecalculateBounds
		/// <summary>
		/// Lays the items out end to end from startPos, each as long as it measures. In Normal
		/// style, which has no scroll buttons, tabs that do not fit the tab area are narrowed in
		/// proportion (their text is then trimmed with an ellipsis when painted).
		/// </summary>
		internal void RecalculateBounds()
		{
			bool isVertical = this.IsVertical;
			int total = 0;

			// Measured on a bitmap, the same kind of surface OnPaint draws on.
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				for (int i = 0; i < this.items.Count; i++)
				{
					this.items[i].TempWidth = isVertical ? this.MeasureItemHeight(g, i) : this.MeasureItemWidth(g, i);
					total += this.items[i].TempWidth;
				}
			}

			int available = this.tabAreaWidth - 2 * this.indent - 1;
			bool shrink = (this.style == TabStripPanelStyle.Normal) && (available > 0) && (total > available);

			int pos = this.startPos;
			for (int i = 0; i < this.items.Count; i++)
			{
				TabStripPanelItem tsi = this.items[i];
				if (shrink)
					tsi.TempWidth = tsi.TempWidth * available / total;

				if (isVertical)
					tsi.Bounds = new Rectangle(0, pos, this.ClientSize.Width, tsi.TempWidth);
				else
					tsi.Bounds = new Rectangle(pos, 0, tsi.TempWidth, this.ClientSize.Height);
				pos += tsi.TempWidth;
			}

			this.SetButtonEnabledStates();
		}
		#endregion
	}
}
