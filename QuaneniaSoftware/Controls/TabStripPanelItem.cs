using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.Controls
{
	#region TabStripPanelItem Class
	/// <summary>
	/// Represents a single tab in a <see cref="TabStripPanel"/> control.
	/// </summary>
	public class TabStripPanelItem
	{
		private object  tag;
		private int     imageIndex = -1;
		private string  text;
		private Control boundControl;
		private TabStripPanelItemCollection owner;

		/// <summary>
		/// The bounds for the item.
		/// </summary>
		internal Rectangle Bounds;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TabStripPanelItem"/> class.
		/// </summary>
		public TabStripPanelItem()
			: base()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="TabStripPanelItem"/> class.
		/// </summary>
		public TabStripPanelItem(string text)
			: this()
		{
			this.text = text;
		}

		#region BoundControl
		/// <summary>
		/// Gets or sets the control that is shown while the item is selected.
		/// </summary>
		public Control BoundControl
		{
			get
			{
				return this.boundControl;
			}
			set
			{
				this.boundControl = value;
			}
		}
		#endregion

		#region ContainingControl
		/// <summary>
		/// Gets the control that owns the collection that this item is contained within.
		/// </summary>
		public TabStripPanel ContainingControl
		{
			get
			{
				// Null until the item is added to a collection.
				return (this.owner != null) ? this.owner.Owner : null;
			}
		}
		#endregion

		#region ImageIndex
		/// <summary>
		/// Gets or sets the image index of the item.
		/// </summary>
		public int ImageIndex
		{
			get
			{
				return this.imageIndex;
			}
			set
			{
				// The image and text affect tab size, so a change triggers relayout of the owning
				// strip. Detached items just store the value.
				this.imageIndex = value;
				if (this.ContainingControl != null)
				{
					this.ContainingControl.RecalculateBounds();
					this.ContainingControl.Invalidate();
				}
			}
		}
		#endregion

		#region Owner
		/// <summary>
		/// Gets the collection that contains this item.
		/// </summary>
		public TabStripPanelItemCollection Owner
		{
			get
			{
				return this.owner;
			}
			internal set
			{
				// Set by the collection's insert and set hooks. Removal does not clear it.
				this.owner = value;
			}
		}
		#endregion

		#region Text
		/// <summary>
		/// Gets or sets the text of the item.
		/// </summary>
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
				if (this.ContainingControl != null)
				{
					this.ContainingControl.RecalculateBounds();
					this.ContainingControl.Invalidate();
				}
			}
		}
		#endregion

		#region Tag
		/// <summary>
		/// Gets or sets the object that contains data about the item.
		/// </summary>
		public object Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}
		#endregion
	}
	#endregion
}
