/*
 * Implements a self-painted tab strip control. Each item gets a tab laid out along a row, or down
 * a column only in Hover style with Left or Right alignment, and the control tracks one selected
 * index. Selection changes go through the SelectedIndex setter, which raises BeforeSelect, hides
 * and shows each item's BoundControl, refreshes bounds and scrolls the chosen tab into view before
 * AfterSelect. Scrolling shifts startPos and every item's Bounds together in OffsetBounds.
 * DocumentList style adds left, right and close buttons whose hover and press flags are kept
 * across mouse events and drawn by DrawButton. Hover style selects the tab under a resting cursor
 * via a timer, and background and unselected text colors are derived from the system Control color
 * through an HSL hue lookup.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Reflection;
using QuaneniaSoftware.Library;
using QuaneniaSoftware.Library.Drawing;
using QuaneniaSoftware.Library.Security;

namespace QuaneniaSoftware.Controls
{
	#region TabStripPanel Class

	/// <summary>
	/// Represents a tab-based Windows Forms control.
	/// </summary>
	[DefaultProperty("Items")]
	[Designer(typeof(TabStripPanel.TabStripPanelDesigner))]
	[ToolboxBitmap(typeof(TabStripPanel))]
	[LicenseProvider(typeof(TabStripPanelLicenseProvider))]
	public sealed partial class TabStripPanel : Control
	{
		#region TabStripPanelDesigner
		/// <summary>
		/// Represents a <see cref="TabStripPanel"/> designer.
		/// </summary>
		internal class TabStripPanelDesigner : System.Windows.Forms.Design.ControlDesigner
		{
			/// <summary>
			/// Built on the first read of Verbs and reused afterwards, so the About verb is added
			/// only once per designer instance.
			/// </summary>
			private DesignerVerbCollection verbs = null;
			
			/// <summary>
			/// Gets a <see cref="DesignerVerbCollection"/>.
			/// </summary>
			public override DesignerVerbCollection Verbs
			{
				get
				{
					// Lazy creation: every later read returns this same collection rather than a
					// new one.
					if (verbs == null) 
					{
						verbs = new DesignerVerbCollection();
						verbs.Add(new DesignerVerb("About", new EventHandler(OnVerbAbout)));
					}
					return verbs;
				}
			}

			/// <summary>
			/// Handles the "About" verb being invoked by displaying the control's About dialog.
			/// </summary>
			/// <param name="sender">The sender.</param>
			/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
			private void OnVerbAbout(object sender, EventArgs e)
			{
				// Shown modally, so the designer waits until the dialog is closed.
				AboutControlForm activeForm = new AboutControlForm();
				activeForm.ShowDialog();
			}
		}
		#endregion

		/// <summary>
		/// -1 means no tab is selected. Internal so TabStripPanelItemCollection can adjust it
		/// directly during Clear and removal without going through the SelectedIndex setter and its
		/// events.
		/// </summary>
		internal int		selectedIndex = -1;
		
		/// <summary>
		/// Static, so it is shared by every TabStripPanel in the process. The constructor reads it
		/// before incrementing, and Dispose(true) decrements it.
		/// </summary>
		private static int	instanceCount = 0;
		/// <summary>
		/// Side length in pixels of the square DocumentList buttons drawn by DrawButton.
		/// </summary>
		private const int	ButtonLength = 14;
		/// <summary>
		/// Gap before the first tab in Hover style; the Style setter picks this value or
		/// NormalIndent.
		/// </summary>
		private const int	HoverIndent = 2;
		/// <summary>
		/// Milliseconds the mouse must rest in Hover style before HoverTimer_Tick selects the tab
		/// under it.
		/// </summary>
		private const int	HoverTimerInterval = 300;
		private const int	NormalIndent = 4;
		/// <summary>
		/// Used by the arrow-button scroll code: a step is Math.Max(tabAreaWidth - 50, 50). For
		/// example, tabAreaWidth 300 gives 250, and tabAreaWidth 80 gives 50.
		/// </summary>
		private const int	ScrollBufferAmount = 50;

		private TabStripPanelAlignment  alignment = TabStripPanelAlignment.Bottom;
		/// <summary>
		/// Set while an arrow-button scroll animates. AnimatedOffsetBounds pumps messages with
		/// Application.DoEvents, so a second click can arrive mid-animation and must be ignored.
		/// </summary>
		private bool					animating = false;
		private bool					autoDragDrop = false;
		/// <summary>
		/// Color.Empty means no explicit color; the BackColor getter then falls back to a computed
		/// one.
		/// </summary>
		private Color					backColor = Color.Empty;
		private bool					boldSelectedItem = true;
		private bool					closeButton = true;
		/// <summary>
		/// Computed by UpdateCalculatedColors from the system Control color; returned by BackColor
		/// when no explicit color is set.
		/// </summary>
		private Color					idealBackColor;
		/// <summary>
		/// Index of the item that may be dragged, or -1. Any left-button release, a cancelled drag
		/// and the end of OnDragDrop reset it.
		/// </summary>
		private int						dragIndex = -1;
		private ImageList				imagelist = null;
		/// <summary>
		/// Leading gap before the first tab; EnsureVisible and the scroll clamps use it as a
		/// margin.
		/// </summary>
		private int						indent = NormalIndent;
		private TabStripPanelItemCollection items = null;

		private Timer					hoverTimer;
		private License					license = null;
		private Point                   mouseDownLocation;
		/// <summary>
		/// Pixels of space used around text and images, both in measuring (MeasureItemWidth,
		/// MeasureItemHeight) and in painting.
		/// </summary>
		private int						padding = 3;
		/// <summary>
		/// Hit-tested in OnMouseMove and drawn in OnPaint, together with the left and right button
		/// rectangles.
		/// </summary>
		private Rectangle				closeButtonBounds;
		/// <summary>
		/// Over flags follow the mouse in OnMouseMove; pressed flags are cleared on left-button
		/// release in OnMouseUp.
		/// </summary>
		private bool					closeButtonOver = false;
		private bool					closeButtonPressed = false;
		private Rectangle				leftButtonBounds;
		/// <summary>
		/// Recomputed by SetButtonEnabledStates after every scroll. A disabled button never reports
		/// hover and is drawn with the outline arrow.
		/// </summary>
		private bool					leftButtonEnabled = false;
		private bool					leftButtonOver = false;
		private bool					leftButtonPressed = false;
		private Rectangle				rightButtonBounds;
		private bool					rightButtonEnabled = false;
		private bool					rightButtonOver = false;
		private bool					rightButtonPressed = false;
		/// <summary>
		/// Leading edge of the first tab along the strip. OffsetBounds adds each scroll offset
		/// here, so it goes negative once tabs are scrolled off the start; the left button is
		/// enabled at zero or below.
		/// </summary>
		private int						startPos = NormalIndent;
		private TabStripPanelStyle	    style = TabStripPanelStyle.Normal;
		/// <summary>
		/// Extent of the strip that tabs may use. HitTest, paint clipping, scrolling and the button
		/// enabled states compare against tabAreaWidth, and vertical EnsureVisible compares against
		/// tabAreaHeight.
		/// </summary>
		private int						tabAreaHeight = 0;
		private int						tabAreaWidth = 0;
		/// <summary>
		/// Brush color for unselected tab text in Normal and DocumentList styles, mixed from
		/// ControlText by UpdateCalculatedColors.
		/// </summary>
		private Color					unselectedTextColor;

		#region Event handler declarations

		#region AfterSelect
		/// <summary>
		/// Occurs after a tab is selected.
		/// </summary>
		private EventHandler afterSelect;
		/// <summary>
		/// Occurs after a tab is selected.
		/// </summary>
		[Category("Action")]
		[Description("Occurs after a tab is selected.")]
		public event EventHandler AfterSelect
		{
			// Synchronized makes the accessor lock on this control instance, so concurrent
			// subscribe and unsubscribe calls cannot lose a handler during the delegate combine.
			// Every event accessor below uses the same locking.
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				afterSelect += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				afterSelect -= value;
			}
		}
		#endregion
		
		#region BeforeSelect
		/// <summary>
		/// Occurs before a new tab is selected.
		/// </summary>
		private EventHandler beforeSelect;
		/// <summary>
		/// Occurs before a new tab is selected.
		/// </summary>
		[Category("Action")]
		[Description("Occurs before a new tab is selected.")]
		public event EventHandler BeforeSelect
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				beforeSelect += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				beforeSelect -= value;
			}
		}
		#endregion

		#region CloseButtonClick
		/// <summary>
		/// Occurs when the close button is pressed.
		/// </summary>
		private EventHandler closeButtonClick;
		/// <summary>
		/// Occurs when the close button is pressed (DocumentList style only).
		/// </summary>
		[Category("Action")]
		[Description("Occurs when the close button is pressed (DocumentList style only).")]
		public event EventHandler CloseButtonClick
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				closeButtonClick += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				closeButtonClick -= value;
			}
		}
		#endregion
		
		#region ItemDoubleClick
		/// <summary>
		/// Occurs when an item is double-clicked.
		/// </summary>
		private EventHandler itemDoubleClick;
		/// <summary>
		/// Occurs when an item is double-clicked.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when an item is double-clicked.")]
		public event EventHandler ItemDoubleClick
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				itemDoubleClick += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				itemDoubleClick -= value;
			}
		}
		#endregion
		
		#region ItemDragStart
		/// <summary>
		/// Occurs when an item is starting to be dragged.
		/// </summary>
		private CancelEventHandler itemDragStart;
		/// <summary>
		/// Occurs when an item is starting to be dragged.
		/// </summary>
		[Category("Drag Drop")]
		[Description("Occurs when an item is starting to be dragged.")]
		public event CancelEventHandler ItemDragStart
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				itemDragStart += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				itemDragStart -= value;
			}
		}
		#endregion
		
		#region ItemRemoving
		/// <summary>
		/// Occurs before an item is removed.
		/// </summary>
		private EventHandler itemRemoving;
		/// <summary>
		/// Occurs before an item is removed.
		/// </summary>
		[Category("Action")]
		[Description("Occurs before an item is removed.")]
		public event EventHandler ItemRemoving
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				itemRemoving += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				itemRemoving -= value;
			}
		}
		#endregion
		
		#region ItemsClearing
		/// <summary>
		/// Occurs before all items are removed.
		/// </summary>
		private EventHandler itemsClearing;
		/// <summary>
		/// Occurs before all items are removed.
		/// </summary>
		[Category("Action")]
		[Description("Occurs before all items are removed.")]
		public event EventHandler ItemsClearing
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				itemsClearing += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				itemsClearing -= value;
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="TabStripPanel"/> class.
		/// </summary>
		public TabStripPanel()
			: base()
		{
			// Set styles
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// Off because OnPaint does its own buffering through DoubleBufferCanvas. With
			// AllPaintingInWmPaint and an empty OnPaintBackground, all drawing happens in OnPaint.
			this.SetStyle(ControlStyles.DoubleBuffer, false);
			// The control is not selectable, so clicking it does not move focus to it; focus
			// instead goes to a bound control in OnAfterSelect.
			this.SetStyle(ControlStyles.Selectable, false);
			this.SetStyle(ControlStyles.UserPaint, true);

			// Set font
			base.Font = new Font("Tahoma", 8.25f);

			// Calculate fixed colors
			UpdateCalculatedColors();

			// Create sub collections
			this.items = new TabStripPanelItemCollection(this);

			// Initialize timer
			this.hoverTimer = new Timer();
			// The timer stays disabled until OnMouseMove starts it in Hover style.
			this.hoverTimer.Tick += new EventHandler(this.HoverTimer_Tick);
			this.hoverTimer.Interval = HoverTimerInterval;
			this.hoverTimer.Enabled = false;

			// Try to validate license
			try
			{
				// LicenseManager.Validate throws a LicenseException when no valid license is
				// granted; the catch turns any failure into a null license.
				license = LicenseManager.Validate(typeof(TabStripPanel), this);
			}
			catch
			{
				license = null;
			}

			// Check license
			bool isFromOtherControl = (Assembly.GetCallingAssembly().GetName().Name != @"QuaneniaSoftware.Controls.DockableToolWindow");
			// The dialog appears only for the first live instance, only without a license, and
			// only when the caller is not the one named assembly. It is modal, so construction
			// does not finish until it closes.
			if ((isFromOtherControl) && (TabStripPanel.instanceCount == 0) && (license == null))
			{
				AboutControlForm activeForm = new AboutControlForm();
				activeForm.ShowDialog();
				activeForm = null;
			}

			// Increment instance count
			TabStripPanel.instanceCount++;
		}

		/// <summary>
		/// Releases the resources used by the control.
		/// </summary>
		/// <param name="disposing">Whether managed resources should be released.</param>
		protected override void Dispose(bool disposing)
		{
			// Only the explicit dispose path updates the shared count and releases the license;
			// the finalizer path leaves both untouched.
			if (disposing)
			{
				// Decrement instance count
				TabStripPanel.instanceCount--;

				if (this.license != null)
				{
					this.license.Dispose();
					this.license = null;
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Specifies the alignment of the tabs.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(TabStripPanelAlignment.Bottom)]
		[Description("Specifies the alignment of the tabs.")]
		public TabStripPanelAlignment Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				alignment = value;
				// OnResize re-applies the minimum size for the new orientation and then
				// recalculates layout and repaints.
				this.OnResize(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Indicates whether the control should automatically manage internal drag and drop of tab items.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		[Description("Indicates whether the control should automatically manage internal drag and drop of tab items.")]
		public bool AutoDragDrop
		{
			get
			{
				return this.autoDragDrop;
			}
			set
			{
				this.autoDragDrop = value;
			}
		}

		/// <summary>
		/// Gets or sets the background color for the control.
		/// </summary>
		public override Color BackColor
		{
			get
			{
				// Without an explicit color, HighContrast style gets the plain system Control
				// color and all other styles get the computed idealBackColor.
				if (this.backColor.IsEmpty)
				{
					if (this.style == TabStripPanelStyle.HighContrast)
						return SystemColors.Control;
					else
						return this.idealBackColor;
				}
				else
					return this.backColor;
			}
			set
			{
				this.backColor = value;
				// Repaints so the new color shows at once; OnPaint fills with the BackColor
				// getter.
				this.Invalidate();
			}
		}
		/// <summary>
		/// Sets the <see cref="BackColor"/> property to its default value.
		/// </summary>
		public override void ResetBackColor()
		{
			// Clearing to Empty makes the getter fall back to the computed color; the designer
			// uses this together with ShouldSerializeBackColor.
			this.backColor = Color.Empty;
		}
		/// <summary>
		/// Returns whether the <see cref="BackColor"/> property has been changed from the default.
		/// </summary>
		public bool ShouldSerializeBackColor()
		{
			// The designer writes BackColor only when one was set explicitly, not the computed
			// fallback.
			return (!this.backColor.IsEmpty);
		}

		/// <summary>
		/// Indicates whether to bold the selected item (DocumentList style only).
		/// </summary>
		[DefaultValue(true)]
		[Description("Indicates whether to bold the selected item (DocumentList style only).")]
		[Category("Appearance")]
		public bool BoldSelectedItem
		{
			get
			{
				return this.boldSelectedItem;
			}
			set
			{
				this.boldSelectedItem = value;
				// In DocumentList style, MeasureItemWidth measures the selected tab in bold, so
				// toggling this changes tab widths and layout must be redone.
				this.RecalculateBounds();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Indicates whether to display a close button (DocumentList style only).
		/// </summary>
		[DefaultValue(true)]
		[Category("Appearance")]
		[Description("Indicates whether to display a close button (DocumentList style only).")]
		public bool CloseButton
		{
			get
			{
				return this.closeButton;
			}
			set
			{
				this.closeButton = value;
				// Showing or hiding the close button changes the button layout, so positions are
				// recomputed before repainting.
				this.CalculateButtonPositions();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the font of the text displayed by the control. 
		/// </summary>
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				this.RecalculateBounds();
				this.Invalidate();
			}
		}
		/// <summary>
		/// Sets the <see cref="Font"/> property to its default value.
		/// </summary>
		public override void ResetFont()
		{
			// Same font the constructor assigns, so a reset returns to the initial state.
			this.Font = new Font("Tahoma", 8.25f);
		}
		/// <summary>
		/// Returns whether the <see cref="Font"/> property has been changed from the default.
		/// </summary>
		public bool ShouldSerializeFont()
		{
			// Font.Equals compares by value, so a fresh Tahoma 8.25 instance compares equal to the
			// default and nothing is serialized.
			return (!this.Font.Equals(new Font("Tahoma", 8.25f)));
		}

		/// <summary>
		/// Calculates the item index that is at the specified point.
		/// </summary>
		/// <param name="pt">The <see cref="Point"/> to evaluate.</param>
		/// <returns>If a match is found, the index; otherwise, -1.</returns>
		public int HitTest(Point pt)
		{
			Rectangle bounds;
			// In vertical mode the whole client area counts. Otherwise only x below tabAreaWidth
			// counts, so a point past that returns -1 even where a scrolled tab's Bounds reaches.
			if (this.IsVertical)
			{
				// Check if over the panel
				if (!this.ClientRectangle.Contains(pt))
					return -1;
			}
			else
			{
				// Check if over the content area
				bounds = new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Top, 
					this.tabAreaWidth, this.ClientRectangle.Height);
				if (!bounds.Contains(pt))
					return -1;
			}

			// Check individual items
			for (int i = 0; i < items.Count; i++)
			{
				// Bounds are in client coordinates and already include the scroll offset; the
				// first containing item wins.
				if (items[i].Bounds.Contains(pt))
					return i;
			}

			return -1;
		}

		/// <summary>
		/// The <see cref="ImageList"/> control used by the control.
		/// </summary>
		[DefaultValue(null)]
		[Category("Behavior")]
		[Description("The ImageList control used by the control.")]
		public ImageList ImageList
		{
			get
			{
				return this.imagelist;
			}
			set
			{
				this.imagelist = value;
				this.RecalculateBounds();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets the collection of items.
		/// </summary>
		[Category("Behavior")]
		[Description("The collection of items.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TabStripPanelItemCollection Items
		{
			get
			{
				return this.items;
			}
		}
		/// <summary>
		/// Returns whether the <see cref="Items"/> property has been changed from the default.
		/// </summary>
		public bool ShouldSerializeItems()
		{
			// The designer writes the Items collection only when it holds at least one item.
			return (this.items.Count > 0);
		}

		/// <summary>
		/// The amount of padding to insert in between the tab edges, item text and images.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(3)]
		[Description("The amount of padding to insert in between the tab edges, item text and images.")]
		public int Padding
		{
			get
			{
				return this.padding;
			}
			set
			{
				// Padding feeds both measurement and painting, so bounds are recomputed before the
				// repaint.
				this.padding = value;
				this.RecalculateBounds();
				this.Invalidate();
			}
		}
		
		/// <summary>
		/// Gets or sets the index of the selected tab.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get
			{
				return this.selectedIndex;
			}
			set
			{
				// Setting -1 is ignored rather than clearing the selection, and reselecting the
				// current index raises no events.
				if ((value == -1) || (value == this.selectedIndex)) return;
				// Values below -1 or at or beyond Count throw. For example, with 3 items, 3 throws
				// and 2 is accepted.
				if ((value < 0) || (value >= this.items.Count)) throw new ArgumentException("Index out of bounds.", "value");

				// Runs while selectedIndex still holds the old value, so OnBeforeSelect hides the
				// old tab's bound control.
				OnBeforeSelect(EventArgs.Empty);
				this.selectedIndex = value;
				// EnsureVisible reads item Bounds, and bold sizing of the selected tab depends on
				// the index, so bounds are refreshed after the index changes and before scrolling.
				this.RecalculateBounds();
				this.EnsureVisible(this.selectedIndex);
				this.Invalidate();
				// Runs last, so AfterSelect handlers see the new index with the tab already
				// scrolled into view.
				OnAfterSelect(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Selects the next tab that is not disabled and returns the selected index.
		/// </summary>
		/// <returns>The selected index.</returns>
		public int SelectNext()
		{
			return this.SelectNext(true);
		}
		/// <summary>
		/// Selects the next tab that is not disabled and returns the selected index.
		/// </summary>
		/// <param name="wrap">Indicates whether selection should wrap to the first item if it hasn't found a match.</param>
		/// <returns>The selected index.</returns>
		public int SelectNext(bool wrap)
		{
			// With no items there is nothing to select, and the current index is returned
			// unchanged.
			if (this.items.Count == 0)
				return this.selectedIndex;

			// At the last item, wrap goes to 0; without wrap nothing changes. With 3 items and
			// index 2: wrap true gives 0, wrap false returns 2. From -1 the else branch sets index
			// 0.
			if (this.selectedIndex == items.Count - 1)
			{
				if (!wrap)
					return this.selectedIndex;
				// Goes through the setter, so BeforeSelect and AfterSelect fire and the tab is
				// scrolled into view.
				this.SelectedIndex = 0;
			}
			else
				this.SelectedIndex = this.selectedIndex + 1;
			
			// Read back after the setter, so the caller gets the index actually in effect.
			return this.selectedIndex;
		}
		
		/// <summary>
		/// Selects the previous tab that is not disabled and returns the selected index.
		/// </summary>
		/// <returns>The selected index.</returns>
		public int SelectPrevious()
		{
			return this.SelectPrevious(true);
		}
		/// <summary>
		/// Selects the previous tab that is not disabled and returns the selected index.
		/// </summary>
		/// <param name="wrap">Indicates whether selection should wrap to the last item if it hasn't found a match.</param>
		/// <returns>The selected index.</returns>
		public int SelectPrevious(bool wrap)
		{
			if (this.items.Count == 0)
				return this.selectedIndex;
			
			// With -1 selected, this is handled like the first item, so -2 is never requested.
			if (this.selectedIndex <= 0)
			{
				if (!wrap)
					return this.selectedIndex;
				// From index 0 or -1 with wrap, selection goes to the last item; for example, 3
				// items gives 2.
				this.SelectedIndex = items.Count - 1;
			}
			else
				this.SelectedIndex = this.selectedIndex - 1;
			
			return this.selectedIndex;
		}

		/// <summary>
		/// The style of the control.
		/// </summary>
		[DefaultValue(TabStripPanelStyle.Normal)]
		[Category("Behavior")]
		[Description("The style of the control.")]
		public TabStripPanelStyle Style
		{
			get
			{
				return style;
			}
			set
			{
				this.style = value;

				// Hover style uses the smaller gap of 2; every other style uses 4.
				switch (this.style)
				{
					case TabStripPanelStyle.Hover:
						this.indent = HoverIndent;
						break;
					default:
						this.indent = NormalIndent;
						break;
				}
				// Resetting startPos puts the strip back at its unscrolled start.
				this.startPos = indent;

				// OnResize applies the minimum size for the new style and orientation and then
				// redoes layout.
				this.OnResize(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		#region HoverTimer_Tick
		/// <summary>
		/// Handles the <see cref="Timer.Tick"/> event for the hover timer.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void HoverTimer_Tick(object sender, EventArgs e)
		{
			// Stop the timer
			this.hoverTimer.Enabled = false;

			// Check for hover style
			if (this.style != TabStripPanelStyle.Hover)
				return;

			// Cursor.Position is in screen coordinates; HitTest needs client coordinates.
			Point pt = this.PointToClient(Cursor.Position);
			int index = this.HitTest(pt);
			// Selection changes only when the resting cursor is over a tab other than the current
			// one.
			if ((index != -1) && (index != this.selectedIndex))
				this.SelectedIndex = index;
		}
		#endregion

		#region OnAfterSelect
		/// <summary>
		/// Raises the <see cref="TabStripPanel.AfterSelect"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		internal void OnAfterSelect(EventArgs e)
		{
			// Handlers run before the bound control is shown. They see the new selectedIndex while
			// that tab's control is still hidden.
			if (this.afterSelect != null)
				this.afterSelect(this, e);

			// Handle bound control visibility
			if ((this.selectedIndex != -1) && (this.items[this.selectedIndex].BoundControl != null))
			{
				this.items[this.selectedIndex].BoundControl.Visible = true;
				// Focus failures are swallowed so that a control unable to take focus does not
				// abort the selection change.
				try
				{
					// Attempt to focus the bound control
					this.items[this.selectedIndex].BoundControl.Focus();
				}
				catch {}
			}
		}
		#endregion

		#region OnBeforeSelect
		/// <summary>
		/// Raises the <see cref="TabStripPanel.BeforeSelect"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		internal void OnBeforeSelect(EventArgs e)
		{
			// Handle bound control visibility
			if ((this.selectedIndex != -1) && (this.items[this.selectedIndex].BoundControl != null))
				this.items[this.selectedIndex].BoundControl.Visible = false;

			// Handlers run after the old bound control has been hidden but before selectedIndex
			// changes.
			if (this.beforeSelect != null)
				this.beforeSelect(this, e);
		}
		#endregion

		#region OnCloseButtonClick
		/// <summary>
		/// Raises the <see cref="TabStripPanel.CloseButtonClick"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		private void OnCloseButtonClick(EventArgs e)
		{
			// No CloseButtonClick is raised on an empty strip.
			if (this.items.Count == 0)
				return;

			if (this.closeButtonClick != null)
				this.closeButtonClick(this, e);
		}
		#endregion

		#region OnDoubleClick
		/// <summary>
		/// Raises the <see cref="TabStripPanel.DoubleClick"/> event.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			// Hit-tests the stored mouse-down location rather than the current position. The event
			// carries no index, so handlers read SelectedIndex.
			if ((this.HitTest(this.mouseDownLocation) != -1) && (this.itemDoubleClick != null))
				this.itemDoubleClick(this, new EventArgs());
		}
		#endregion

		#region OnDragDrop
		/// <summary>
		/// Raises the <see cref="TabStripPanel.OnDragDrop"/> event.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			// Hover style accepts no drops, whatever AutoDragDrop says.
			if (this.style == TabStripPanelStyle.Hover)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			if (this.autoDragDrop)
			{
				Point pt = this.PointToClient(new Point(e.X, e.Y));
				int overIndex = this.HitTest(pt);

				// Reorders only when a drag is pending and the drop lands on a different tab. For
				// example, with items A B C D, dragIndex 0 and overIndex 2: removal leaves B C D,
				// and insertion at 2 gives B C A D, with A then selected.
				if ((this.dragIndex != -1) && (overIndex != this.dragIndex) && (overIndex != -1))
				{
					TabStripPanelItem tsi = this.items[this.dragIndex];
					// RemoveAt passes through the collection's OnRemove and OnRemoveComplete
					// hooks, which may move selectedIndex; the explicit SelectedIndex assignment
					// afterwards settles it.
					this.items.RemoveAt(this.dragIndex);
					this.items.Insert(overIndex, tsi);
					this.SelectedIndex = overIndex;
				}
			}
			else
			{
				// Fire the standard event
				base.OnDragDrop(e);
			}
			
			// Cleared after every drop so a later mouse move cannot start a stale drag.
			this.dragIndex = -1;
		}
		#endregion

		#region OnDragOver
		/// <summary>
		/// Raises the <see cref="TabStripPanel.OnDragOver"/> event.
		/// </summary>
		protected override void OnDragOver(DragEventArgs e)
		{
			if (this.style == TabStripPanelStyle.Hover)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			if (this.autoDragDrop)
			{
				// GetData returns null when the payload is not a TabStripPanelItem, for example a
				// file drop.
				TabStripPanelItem tsi = (TabStripPanelItem)e.Data.GetData(typeof(TabStripPanelItem));
				if (tsi == null)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				// Owner.Owner is the control whose collection holds the item, so items dragged
				// from another strip are refused.
				if (tsi.Owner.Owner != this)
				{
					e.Effect = DragDropEffects.None;
					return;
				}

				Point pt = this.PointToClient(new Point(e.X, e.Y));
				// Move is offered only inside the tab area and over a tab; anywhere else the drop
				// is refused.
				e.Effect = ((pt.X >= this.tabAreaWidth) || (this.HitTest(pt) == -1)) ? DragDropEffects.None : DragDropEffects.Move;
			}
			else
			{
				// Fire the standard event
				base.OnDragOver(e);
			}
		}
		#endregion

		#region OnItemDragStart
		/// <summary>
		/// Raises the <see cref="TabStripPanel.ItemDragStart"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		private void OnItemDragStart(CancelEventArgs e)
		{
			// Handlers may set Cancel to veto the drag.
			if (this.itemDragStart != null)
				this.itemDragStart(this, e);

			// A cancelled drag forgets the pending index. Otherwise DoDragDrop starts a modal drag
			// loop with the item itself as the data, which OnDragOver reads back.
			if (e.Cancel)
				this.dragIndex = -1;
			else
				base.DoDragDrop(this.items[this.dragIndex], DragDropEffects.Move);
		}
		#endregion

		#region OnItemRemoving
		/// <summary>
		/// Raises the <see cref="TabStripPanel.ItemRemoving"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		internal void OnItemRemoving(EventArgs e)
		{
			if (this.itemRemoving != null)
				this.itemRemoving(this, e);
		}
		#endregion

		#region OnItemsClearing
		/// <summary>
		/// Raises the <see cref="TabStripPanel.ItemsClearing"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		internal void OnItemsClearing(EventArgs e)
		{
			if (this.itemsClearing != null)
				this.itemsClearing(this, e);
		}
		#endregion

		#region OnLeftButtonClick
		/// <summary>
		/// Raises internal logic for the "Left" button being clicked.
		/// </summary>
		/// <param name="e">Event data.</param>
		private void OnLeftButtonClick(EventArgs e)
		{
			// Empty strip: nothing to scroll.
			if (this.items.Count == 0)
				return;

			// Re-entry guard, since AnimatedOffsetBounds pumps messages while it runs.
			if (this.animating)
				return;
			this.animating = true;

			// Scroll right by one step of Math.Max(tabAreaWidth - 50, 50) pixels, keeping part of
			// the previous view visible.
			int offset = Math.Max(tabAreaWidth - TabStripPanel.ScrollBufferAmount, TabStripPanel.ScrollBufferAmount);
			// If a full step would push the first tab past its start, the offset is clamped so
			// startPos lands exactly on indent. For example, startPos -100, indent 4 and
			// tabAreaWidth 300: 250 gives -100 + 250 = 150 > 0, so the offset becomes 104 and
			// startPos ends at 4.
			if (startPos + offset > 0)
				offset = -1 * startPos + this.indent;
			
			// Once startPos is back above 0, SetButtonEnabledStates disables the left button.
			this.AnimatedOffsetBounds(offset);
			this.animating = false;
		}
		#endregion

		#region OnMouseLeave
		/// <summary>
		/// Raises the <see cref="TabStripPanel.MouseLeave"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			// Only DocumentList has buttons; their hover state is cleared when the mouse leaves,
			// so none stays highlighted.
			if (this.style == TabStripPanelStyle.DocumentList)
			{
				if (this.leftButtonOver || this.rightButtonOver || this.closeButtonOver)
				{
					this.leftButtonOver = this.rightButtonOver = this.closeButtonOver = false;
					// Only the union of the three button rectangles is repainted, not the tabs.
					this.Invalidate(Rectangle.Union(Rectangle.Union(this.leftButtonBounds, this.rightButtonBounds), this.closeButtonBounds));
				}
			}

			base.OnMouseLeave(e);
		}
		#endregion

		#region OnMouseMove
		/// <summary>
		/// Raises the <see cref="TabStripPanel.MouseMove"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			switch (this.style)
			{
				case TabStripPanelStyle.DocumentList:
					// Previous flags are kept so a repaint happens only when a hover state
					// actually changes.
					bool lastLeftButtonOver = this.leftButtonOver;
					bool lastRightButtonOver = this.rightButtonOver;
					bool lastCloseButtonOver = this.closeButtonOver;

					// A disabled arrow or a hidden close button never counts as hovered.
					this.leftButtonOver = this.leftButtonEnabled && this.leftButtonBounds.Contains(e.X, e.Y);
					this.rightButtonOver = this.rightButtonEnabled && this.rightButtonBounds.Contains(e.X, e.Y);
					this.closeButtonOver = this.closeButton && this.closeButtonBounds.Contains(e.X, e.Y);
					
					// Repainting on every mouse move would redraw the buttons needlessly, so only
					// changes trigger it.
					if ((lastLeftButtonOver != this.leftButtonOver) || 
						(lastRightButtonOver != this.rightButtonOver) || 
						(lastCloseButtonOver != this.closeButtonOver))
						this.Invalidate(Rectangle.Union(Rectangle.Union(this.leftButtonBounds, this.rightButtonBounds), this.closeButtonBounds));
					break;

				case TabStripPanelStyle.Hover:
					// Stopping and restarting restarts the 300 ms countdown, so the tick fires
					// only after the mouse rests that long.
					if (this.hoverTimer.Enabled)
						this.hoverTimer.Stop();
					this.hoverTimer.Start();
					break;
			}

			// Check for start of drag
			if ((this.AllowDrop) && (this.style != TabStripPanelStyle.Hover) && (e.Button == MouseButtons.Left) && (this.dragIndex != -1))
			{
				// A drag starts only after the pointer moves farther than the system drag size on
				// either axis from the stored mouse-down point, so small jitters during a click
				// are not treated as drags.
				if ((Math.Abs(e.X - this.mouseDownLocation.X) > SystemInformation.DragSize.Width) || 
					(Math.Abs(e.Y - this.mouseDownLocation.Y) > SystemInformation.DragSize.Height))
					this.OnItemDragStart(new CancelEventArgs());
			}

			base.OnMouseMove(e);
		}
		#endregion

		#region OnMouseUp
		/// <summary>
		/// Raises the <see cref="TabStripPanel.MouseUp"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Check for left click
			if (e.Button == MouseButtons.Left)
				this.dragIndex = -1;
	
			// A DocumentList button click counts only if the button was pressed and the mouse is
			// still over it at release; moving off before release cancels it.
			if ((this.style == TabStripPanelStyle.DocumentList) && (e.Button == MouseButtons.Left))
			{
				if (leftButtonPressed || rightButtonPressed || closeButtonPressed)
				{
					this.Invalidate(Rectangle.Union(Rectangle.Union(this.leftButtonBounds, this.rightButtonBounds), this.closeButtonBounds));
					// Checked in order left, right, close, so at most one action runs per release.
					if ((this.leftButtonOver) && (this.leftButtonPressed))
						this.OnLeftButtonClick(EventArgs.Empty);
					else if ((this.rightButtonOver) && (this.rightButtonPressed))
						this.OnRightButtonClick(EventArgs.Empty);
					else if ((this.closeButton) && (this.closeButtonOver) && (this.closeButtonPressed))
						this.OnCloseButtonClick(EventArgs.Empty);

					// Press state is always cleared afterwards, whether or not an action ran.
					this.leftButtonPressed = this.rightButtonPressed = this.closeButtonPressed = false;
				}
				
				// Releases mouse capture on any left release in DocumentList style.
				this.Capture = false;
			}
			
			base.OnMouseUp(e);
		}
		#endregion

		#region OnPaint
		/// <summary>
		/// Raises the <see cref="TabStripPanel.Paint"/> event.
		/// </summary>
		/// <param name="pe">Event data.</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// An empty clip rectangle means nothing needs drawing, so painting is skipped.
			if (pe.ClipRectangle.IsEmpty) return;
			// All drawing below goes to canvas.Graphics; canvas.Flush at the end is the final
			// step.
			DoubleBufferCanvas canvas = new DoubleBufferCanvas(pe);
			Graphics g = canvas.Graphics;
			
			int top, left;
			Rectangle bounds;
			Rectangle clipRect = pe.ClipRectangle;

			TabStripPanelAlignment loc = this.alignment;
			int indentAmount = 0;
			bool isVertical = false;
			if (this.IsVertical)
			{
				if (this.style != TabStripPanelStyle.Hover)
				{
					if (loc == TabStripPanelAlignment.Left)
						loc = TabStripPanelAlignment.Top;
					else if (loc == TabStripPanelAlignment.Right)
						loc = TabStripPanelAlignment.Bottom;
				}
				// isVertical is true only for Hover style with Left or Right alignment, since that
				// is the only case IsVertical reports.
				isVertical = true;
			}

			// Create back brush
			Color backColor = this.BackColor;

			// GenericTypographic drops the extra padding GDI+ adds around measured strings, so the
			// centering maths below works on tight text.
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.Alignment = StringAlignment.Center;
			if (isVertical)
				format.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox | StringFormatFlags.DirectionVertical;
			else
				format.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox;
			// Only Normal style trims long text with an ellipsis; other styles cut it off at the
			// rectangle.
			if (this.style == TabStripPanelStyle.Normal)
				format.Trimming = StringTrimming.EllipsisCharacter;
			
			// Fills only the clip rectangle; OnPaintBackground is empty, so this is the only
			// background fill.
			g.FillRectangle(new SolidBrush(backColor), clipRect);

			// left and top both start at the scrolled first-tab position; horizontal layouts
			// advance left and vertical ones advance top.
			left = top = startPos;

			// Draw the border line
			if ((this.style == TabStripPanelStyle.Normal) || (this.style == TabStripPanelStyle.DocumentList))
			{
				// Top-aligned strips get a light line along their bottom edge and bottom-aligned
				// strips a dark line along their top edge, the side facing the content.
				switch (loc)
				{
					case TabStripPanelAlignment.Top:
						g.DrawLine(SystemPens.ControlLightLight, 0, this.ClientSize.Height - 1, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
						break;
					case TabStripPanelAlignment.Bottom:
						g.DrawLine(SystemPens.ControlDarkDark, 0, 0, this.ClientSize.Width - 1, 0);
						break;
				}
			}

			switch (this.style)
			{
				case TabStripPanelStyle.DocumentList:
					// In DocumentList style, tabs are clipped to the tab area so that scrolled
					// tabs do not draw over the area past tabAreaWidth.
					Rectangle tabAreaBounds = new Rectangle(0, 0, this.tabAreaWidth - 1, this.ClientSize.Height);
					g.SetClip(Rectangle.Intersect(clipRect, tabAreaBounds));
					break;
				case TabStripPanelStyle.Hover:
					// Hover tabs are inset by one pixel, which shifts text, images and outlines.
					indentAmount = 1;
					break;
			}

			for (int i = 0; i < items.Count; i++)
			{
				TabStripPanelItem tsi = items[i];

				// Check text
				bool showText = true;

				// Check font
				Font tempFont;
				// Bold is used for the selected DocumentList tab, matching the font
				// MeasureItemWidth used to size it.
				if ((this.boldSelectedItem) && (i == this.selectedIndex) && (this.style == TabStripPanelStyle.DocumentList))
					tempFont = new Font(this.Font, FontStyle.Bold);
				else
					tempFont = this.Font;

				int imageTop = 0;
				int textTop = 0;
				switch (loc)
				{
					case TabStripPanelAlignment.Top:
					case TabStripPanelAlignment.Bottom:
						// Centers across the strip's height. For example, ClientSize.Height 21 and
						// font height 13 give (21 - 13) / 2 + 0 + 1 = 5. Without an image list, a
						// 16-pixel image is assumed.
						textTop = (this.ClientSize.Height - (tempFont.Height))/2 + indentAmount + 1;
						if (imagelist != null)
							imageTop = (this.ClientSize.Height - (imagelist.ImageSize.Height))/2 + indentAmount + 1;
						else
							imageTop = (this.ClientSize.Height - 16)/2 + indentAmount + 1;
						break;
					default:	// Left or right
						textTop = (this.ClientSize.Width-(tempFont.Height))/2 + indentAmount + 1;
						if (imagelist != null)
							imageTop = (this.ClientSize.Width - (imagelist.ImageSize.Width))/2 + indentAmount + 1;
						else
							imageTop = (this.ClientSize.Width - 16)/2 + indentAmount + 1;
						break;
				}

				switch (loc)
				{
					case TabStripPanelAlignment.Bottom:
					case TabStripPanelAlignment.Right:
						// For Bottom and Right alignment the offset is reversed. With Hover's
						// indentAmount of 1, +1 - 3 gives a net shift of 2 pixels toward the edge.
						textTop -= indentAmount * 3;
						imageTop -= indentAmount * 3;
						break;
				}

				// HighContrast draws only the selected tab, as a light fill with a dark border;
				// other tabs get text only.
				if (this.style == TabStripPanelStyle.HighContrast)
				{
					if (i == this.selectedIndex)
					{
						g.FillRectangle(SystemBrushes.ControlLightLight, tsi.Bounds);
						g.DrawRectangle(SystemPens.ControlDarkDark, tsi.Bounds.Left, tsi.Bounds.Top, tsi.Bounds.Width - 1, tsi.Bounds.Height - 1);
					}
				}
				else
				{
					switch (loc)
					{
						case TabStripPanelAlignment.Top:
							if ((i == this.selectedIndex) || (this.style == TabStripPanelStyle.Hover))
							{
								// In Top alignment, only the selected tab is raised, except in
								// Hover style, where every tab gets a frame.
								bounds = new Rectangle(left + 1, 2, tsi.Bounds.Width - 1, this.ClientSize.Height);
								g.FillRectangle(SystemBrushes.Control, bounds);
								
								// Hover frames use a single dark pen. Normal and DocumentList use
								// light top and left edges with a dark right edge for a raised
								// look.
								if (this.style == TabStripPanelStyle.Hover)
								{
									g.DrawLine(SystemPens.ControlDark, left, this.ClientSize.Height - 1, left, 1 + indentAmount);
									g.DrawLine(SystemPens.ControlDark, left, 1 + indentAmount, left + tsi.Bounds.Width, 1 + indentAmount);
									g.DrawLine(SystemPens.ControlDark, left + tsi.Bounds.Width, 1 + indentAmount, left + tsi.Bounds.Width, this.ClientSize.Height - 1);
								}
								else
								{
									g.DrawLine(SystemPens.ControlLightLight, left, this.ClientSize.Height - 1, left, 1 + indentAmount);
									g.DrawLine(SystemPens.ControlLightLight, left, 1 + indentAmount, left + tsi.Bounds.Width, 1 + indentAmount);
									g.DrawLine(SystemPens.ControlDarkDark, left + tsi.Bounds.Width, 1 + indentAmount, left + tsi.Bounds.Width, this.ClientSize.Height - 1);
								}
							}
							break;
						case TabStripPanelAlignment.Bottom:
							if ((i == this.selectedIndex) || (this.style == TabStripPanelStyle.Hover))
							{
								// Bottom alignment mirrors the Top case, with the tab opening
								// toward the top edge.
								bounds = new Rectangle(left + 1, 0, tsi.Bounds.Width - 1, this.ClientSize.Height - 2);
								g.FillRectangle(SystemBrushes.Control, bounds);

								if (this.style == TabStripPanelStyle.Hover)
								{
									g.DrawLine(SystemPens.ControlDark, left, 0, left, this.ClientSize.Height - 2 - indentAmount);
									g.DrawLine(SystemPens.ControlDark, left + 1, this.ClientSize.Height - 2 - indentAmount, left + tsi.Bounds.Width, this.ClientSize.Height - 2 - indentAmount);
									g.DrawLine(SystemPens.ControlDark, left + tsi.Bounds.Width, this.ClientSize.Height - 2 - indentAmount, left + tsi.Bounds.Width, 0);
								}
								else
								{
									g.DrawLine(SystemPens.ControlLightLight, left, 0, left, this.ClientSize.Height - 2 - indentAmount);
									g.DrawLine(SystemPens.ControlDarkDark, left + 1, this.ClientSize.Height - 2 - indentAmount, left + tsi.Bounds.Width, this.ClientSize.Height - 2 - indentAmount);
									g.DrawLine(SystemPens.ControlDarkDark, left + tsi.Bounds.Width, this.ClientSize.Height - 2 - indentAmount, left + tsi.Bounds.Width, 0);
								}
							}
							break;
						// Left and Right cases are reached only in Hover style, and every tab gets
						// a filled rectangle and a three-sided outline.
						case TabStripPanelAlignment.Left:
							bounds = new Rectangle(2, top + 1, this.ClientSize.Width, tsi.Bounds.Height - 1);
							g.FillRectangle(SystemBrushes.Control, bounds);
							g.DrawLine(SystemPens.ControlDark, this.ClientSize.Width - 1, top, 1 + indentAmount, top);
							g.DrawLine(SystemPens.ControlDark, 1 + indentAmount, top, 1 + indentAmount, top + tsi.Bounds.Height);
							g.DrawLine(SystemPens.ControlDark, 1 + indentAmount, top + tsi.Bounds.Height, this.ClientSize.Width - 1, top + tsi.Bounds.Height);
							break;
						case TabStripPanelAlignment.Right:
							bounds = new Rectangle(0, top + 1, this.ClientSize.Width - 2, tsi.Bounds.Height - 1);
							g.FillRectangle(SystemBrushes.Control, bounds);
							g.DrawLine(SystemPens.ControlDark, 0, top, this.ClientSize.Width - 2 - indentAmount, top);
							g.DrawLine(SystemPens.ControlDark, this.ClientSize.Width - 2 - indentAmount, top + 1, this.ClientSize.Width - 2 - indentAmount, top + tsi.Bounds.Height);
							g.DrawLine(SystemPens.ControlDark, this.ClientSize.Width - 2 - indentAmount, top + tsi.Bounds.Height, 0, top + tsi.Bounds.Height);
							break;
					}
				}

				// Check hover
				if ((this.style == TabStripPanelStyle.Hover) && (i != this.selectedIndex))
					showText = false;

				// In Hover style, only the selected tab shows text. Normal and DocumentList draw
				// unselected text with the derived unselectedTextColor.
				Brush foreBrush = null;
				switch (this.style)
				{
					case TabStripPanelStyle.Normal:
					case TabStripPanelStyle.DocumentList:
						if (i == this.selectedIndex)
							foreBrush = SystemBrushes.ControlText;
						else
							foreBrush = new SolidBrush(this.unselectedTextColor);
						break;
					default:
						// HighContrast, Hover
						foreBrush = SystemBrushes.ControlText;
						break;
				}

				// The text-only branch is taken when a shown tab has no image index, or whenever
				// no image can be drawn: no image list, a negative index, or an index beyond the
				// list's count.
				if (((showText) && (tsi.ImageIndex == -1)) || 
					((imagelist == null) || (tsi.ImageIndex < 0) || ((tsi.ImageIndex) >= imagelist.Images.Count)))
				{
					// Text only
					if (isVertical)
					{
						bounds = new Rectangle(textTop, top + this.padding, this.ClientSize.Width - 1, tsi.Bounds.Height - 2 * padding + 1);
						// Text is skipped when its rectangle is 5 pixels or less along the strip,
						// so slivers do not draw clipped fragments.
						if (bounds.Height > 5)
							g.DrawString(tsi.Text, tempFont, foreBrush, bounds, format);
					}
					else
					{
						bounds = new Rectangle(left + this.padding, textTop, tsi.Bounds.Width - 2 * padding + 1, this.ClientSize.Height - 1);
						if (bounds.Width > 5)
							g.DrawString(tsi.Text, tempFont, foreBrush, bounds, format);
					}
				}
				else
				{
					// Image
					if (isVertical)
					{
						// The image is drawn only if the tab has room for it plus padding on both
						// sides.
						if (tsi.Bounds.Height >= imagelist.ImageSize.Height + 2 * padding)
						{
							bounds = new Rectangle(imageTop, top + padding + 1, imagelist.ImageSize.Width, imagelist.ImageSize.Height);
							g.DrawImageUnscaled(imagelist.Images[tsi.ImageIndex], bounds);
						}
					}
					else
					{
						if (tsi.Bounds.Width >= imagelist.ImageSize.Width + 2 * padding)
						{
							bounds = new Rectangle(left + padding + 1, imageTop, imagelist.ImageSize.Width, imagelist.ImageSize.Height);
							g.DrawImageUnscaled(imagelist.Images[tsi.ImageIndex], bounds);
						}
					}

					if (showText)
					{
						if (isVertical)
						{
							bounds = new Rectangle(textTop, top + imagelist.ImageSize.Height + 2 * padding, this.ClientSize.Width - 1, tsi.Bounds.Height - imagelist.ImageSize.Height - 3 * padding + 1);
							if (bounds.Height > 5)
								g.DrawString(tsi.Text, tempFont, foreBrush, bounds, format);
						}
						else
						{
							// Text starts after the image and two paddings. When Bounds.Width came
							// from MeasureItemWidth, with text 40, image 16 and padding 3, the tab
							// is 65 wide and the text rectangle is 65 - 16 - 9 + 1 = 41.
							bounds = new Rectangle(left + imagelist.ImageSize.Width + 2 * padding, textTop, tsi.Bounds.Width - imagelist.ImageSize.Width - 3 * padding + 1, this.ClientSize.Height - 1);
							if (bounds.Width > 5)
								g.DrawString(tsi.Text, tempFont, foreBrush, bounds, format);
						}
					}
				}
				
				// Draw vertical divider line
				if ((this.style != TabStripPanelStyle.Hover) && (i != this.selectedIndex) && (i != this.selectedIndex - 1))
					g.DrawLine(SystemPens.ControlDark, left + tsi.Bounds.Width, this.ClientSize.Height - 4, left + tsi.Bounds.Width, 3);
				// The divider just drawn is skipped beside the selected tab and the tab before it,
				// since the selected tab's own edges mark that boundary. Both cursors advance by
				// the tab size, and only one of them is used for the current orientation.
				left += tsi.Bounds.Width;
				top += tsi.Bounds.Height;
			}

			// Check for buttons
			if ((this.items.Count > 0) && (this.style == TabStripPanelStyle.DocumentList))
			{
				// Restores the full clip narrowed for the tab area earlier, so the buttons can
				// draw past tabAreaWidth.
				g.SetClip(clipRect);
				
				// Draw the left button
				DrawButton(g, this.leftButtonBounds.Left, this.leftButtonBounds.Top, 
					this.leftButtonOver ? (this.leftButtonPressed ? TabStripPanelButtonState.Pressed : TabStripPanelButtonState.Hover) : TabStripPanelButtonState.Normal, 
					this.leftButtonEnabled ? TabStripPanelIconType.LeftArrowFilled : TabStripPanelIconType.LeftArrow, 
					SystemPens.ControlText);

				// Draw the right button
				DrawButton(g, this.rightButtonBounds.Left, this.rightButtonBounds.Top, 
					this.rightButtonOver ? (this.rightButtonPressed ? TabStripPanelButtonState.Pressed : TabStripPanelButtonState.Hover) : TabStripPanelButtonState.Normal, 
					this.rightButtonEnabled ? TabStripPanelIconType.RightArrowFilled : TabStripPanelIconType.RightArrow, 
					SystemPens.ControlText);

				// The arrows are always drawn in DocumentList style, filled when enabled; the
				// close button depends on the CloseButton property.
				if (this.closeButton)
				{
					// Draw the close button
					DrawButton(g, this.closeButtonBounds.Left, this.closeButtonBounds.Top, 
						this.closeButtonOver ? (this.closeButtonPressed ? TabStripPanelButtonState.Pressed : TabStripPanelButtonState.Hover) : TabStripPanelButtonState.Normal, 
						TabStripPanelIconType.X, 
						SystemPens.ControlText);
				}
			}

			// All drawing above went to the canvas; this is the final step of the paint.
			canvas.Flush();
		}
		#endregion

		#region OnPaintBackground
		/// <summary>
		/// Raises the <see cref="Control.PaintBackground"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// No implementation by design to prevent background drawing.
		}
		#endregion

		#region OnQueryContinueDrag
		/// <summary>
		/// Raises the <see cref="TabStripPanel.OnQueryContinueDrag"/> event.
		/// </summary>
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
			// A cancelled drag, for example by the Escape key, forgets the pending drag index.
			if (e.Action == DragAction.Cancel)
				this.dragIndex = -1;
		}
		#endregion

		#region OnResize
		/// <summary>
		/// Raises the <see cref="Control.Resize"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnResize(EventArgs e)
		{
			// Non-Hover styles are always horizontal, so Left and Right are remapped and only
			// height is constrained; Hover with Left or Right constrains width.
			TabStripPanelAlignment loc = this.alignment;
			base.OnResize(e);

			if (this.style != TabStripPanelStyle.Hover)
			{
				if (loc == TabStripPanelAlignment.Left)
					loc = TabStripPanelAlignment.Top;
				else if (loc == TabStripPanelAlignment.Right)
					loc = TabStripPanelAlignment.Bottom;
			}
			switch (loc)
			{
				case TabStripPanelAlignment.Left:
				case TabStripPanelAlignment.Right:
					// Minimum width is the larger of font height + 7, image width + 6 and 22. For
					// example, font 13 and a 16-wide image give max(20, 22, 22) = 22.
					int minWidth = this.FontHeight + 7;
					if (this.imagelist != null)
						minWidth = Math.Max(minWidth, this.imagelist.ImageSize.Width + 6);
					minWidth = Math.Max(minWidth, 22);
					if (this.Width < minWidth)
					{
						// Changing Width raises Resize again, so this pass returns and the nested
						// call finishes the layout at the new size.
						this.Width = minWidth;
						return;
					}
					break;
				default:
					// Minimum height is the larger of font height + 7, image height + 4 and 21.
					// For example, font 13 and a 16-high image give max(20, 20, 21) = 21.
					int minHeight = this.FontHeight + 7;
					if (this.imagelist != null)
						minHeight = Math.Max(minHeight, this.imagelist.ImageSize.Height + 4);
					minHeight = Math.Max(minHeight, 21);
					if (this.Height < minHeight)
					{
						this.Height = minHeight;
						return;
					}
					break;
			}

			// Button positions are set before tab bounds, then the whole control repaints.
			this.CalculateButtonPositions();
			this.RecalculateBounds();
			this.Invalidate();
		}
		#endregion

		#region OnRightButtonClick
		/// <summary>
		/// Raises internal logic for the "Right" button being clicked.
		/// </summary>
		/// <param name="e">Event data.</param>
		private void OnRightButtonClick(EventArgs e)
		{
			// Empty strip: nothing to scroll.
			if (this.items.Count == 0)
				return;

			// Re-entry guard, as in OnLeftButtonClick.
			if (this.animating)
				return;
			this.animating = true;

			int offset = Math.Max(tabAreaWidth - TabStripPanel.ScrollBufferAmount, TabStripPanel.ScrollBufferAmount);
			// If a full step would leave the last tab's end inside the area, the offset is clamped
			// so its right edge lands at tabAreaWidth - indent - 1. For example, tabAreaWidth 300,
			// a step of 250, and a last tab ending at 500 with indent 4: 500 + 4 - 250 = 254 <=
			// 300, so the offset is 300 - 505 = -205, leaving the edge at 295.
			if (items[items.Count - 1].Bounds.Left + items[items.Count - 1].Bounds.Width + indent - offset <= tabAreaWidth)
				offset = tabAreaWidth - (items[items.Count - 1].Bounds.Left + items[items.Count - 1].Bounds.Width + indent + 1);
			else
				offset = -offset;

			// A negative offset moves tabs toward the start, revealing those at the end.
			this.AnimatedOffsetBounds(offset);
			this.animating = false;
		}
		#endregion

		#region OnSystemColorsChanged
		/// <summary>
		/// Raises the <see cref="Control.SystemColorsChanged"/> event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnSystemColorsChanged(System.EventArgs e)
		{
			base.OnSystemColorsChanged(e);
			// Recomputes idealBackColor and unselectedTextColor so they follow the new system
			// colors.
			this.UpdateCalculatedColors();
		}
		#endregion

		#region ProcessDialogKey
		/// <summary>
		/// Processes a dialog key for this control.
		/// </summary>
		/// <param name="keyData">The key.</param>
		/// <returns>True if the key was processed.</returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			Keys key = keyData;
			switch (key)
			{
				case Keys.Left:
				case Keys.Up:
					// Arrow keys move without wrapping, so the first and last tabs stop the
					// movement.
					this.SelectPrevious(false);
					return true;

				case Keys.Right:
				case Keys.Down:
					this.SelectNext(false);
					return true;
			}

			// Other keys get the default dialog-key handling; the arrows above are consumed.
			return base.ProcessDialogKey(keyData);
		}
       #endregion

		#region AnimatedOffsetBounds
		private void AnimatedOffsetBounds(int offset)
		{
			// Scrolls in steps of about 3 pixels. For example, an offset of -104 gives 34 moves of
			// -3: 33 are animated, for -99, and the final call applies the remaining -5, so the
			// total is exactly -104.
			int numMoves = Math.Abs(offset) / 3;
			int amt = Math.Abs(offset) / numMoves;
			if (offset < 0)
				amt = -amt;

			for (int i = 0; i < numMoves - 1; i++)
			{
				this.OffsetBounds(amt);
				// Each frame is painted directly into a new Graphics, clipped to the tab area, and
				// DoEvents lets the screen update between frames.
				InvokePaint(this, new PaintEventArgs(this.CreateGraphics(), new Rectangle(this.ClientRectangle.Left, 
					this.ClientRectangle.Top, this.tabAreaWidth, this.ClientRectangle.Height)));
				Application.DoEvents();
				offset -= amt;
			}
			// The leftover offset absorbs the integer-division remainder so the total movement
			// matches the request.
			this.OffsetBounds(offset);
			
			// A full invalidate then redraws everything, including the buttons, at the final
			// position.
			this.Invalidate();
		}
		#endregion

		#region DrawButton
		/// <summary>
		/// Draws a 14-pixel square button at x, y. Normal draws only the icon. Hover draws a light
		/// top-left and a dark bottom-right border to look raised, and Pressed swaps them to look
		/// sunken.
		/// </summary>
		private void DrawButton(Graphics g, int x, int y, TabStripPanelButtonState buttonState, TabStripPanelIconType iconType, Pen iconPen)
		{
			int width = ButtonLength;
			int height = ButtonLength;
		
			// Draw the button
			if (buttonState != TabStripPanelButtonState.Normal)
			{
				g.DrawLines(buttonState == TabStripPanelButtonState.Hover ? SystemPens.Control : SystemPens.ControlDarkDark, 
					new Point[]{new Point(x, y + height - 1), 
								   new Point(x, y), 
								   new Point(x + width - 1, y)});
				g.DrawLines(buttonState == TabStripPanelButtonState.Hover ? SystemPens.ControlDarkDark : SystemPens.Control, 
					new Point[]{new Point(x + width - 1, y), 
								   new Point(x + width - 1, y + height - 1), 
								   new Point(x, y + height - 1)});
			}

			// A pressed icon shifts one pixel down and right to complete the sunken look.
			if (buttonState == TabStripPanelButtonState.Pressed)
			{
				x++;
				y++;
			}

			switch (iconType)
			{
				case TabStripPanelIconType.X:
					// The X is two diagonal pairs one pixel apart, giving 2-pixel-wide strokes
					// over an 8 by 7 area starting 3 pixels in.
					x += 3;
					y += 3;
					g.DrawLine(iconPen, new Point(x, y), new Point(x + 6, y + 6));
					g.DrawLine(iconPen, new Point(x + 1, y), new Point(x + 7, y + 6));
					g.DrawLine(iconPen, new Point(x, y + 6), new Point(x + 6, y));
					g.DrawLine(iconPen, new Point(x + 1, y + 6), new Point(x + 7, y));
					break;
				
				// Outline arrows are three lines forming a triangle 5 wide by 9 tall, starting 4
				// pixels in and 2 down.
				case TabStripPanelIconType.LeftArrow:
					x += 4;
					y += 2;
					g.DrawLine(iconPen, new Point(x, y + 4), new Point(x + 4, y));
					g.DrawLine(iconPen, new Point(x, y + 4), new Point(x + 4, y + 8));
					g.DrawLine(iconPen, new Point(x + 4, y), new Point(x + 4, y + 8));
					break;
				
				// Filled arrows stack vertical lines of growing length, 1, 3, 5, 7 and 9 pixels,
				// into a solid triangle in the same 5 by 9 box.
				case TabStripPanelIconType.LeftArrowFilled:
					x += 4;
					y += 2;
					g.DrawLine(iconPen, new Point(x, y + 4), new Point(x + 1, y + 4));
					g.DrawLine(iconPen, new Point(x + 1, y + 3), new Point(x + 1, y + 5));
					g.DrawLine(iconPen, new Point(x + 2, y + 2), new Point(x + 2, y + 6));
					g.DrawLine(iconPen, new Point(x + 3, y + 1), new Point(x + 3, y + 7));
					g.DrawLine(iconPen, new Point(x + 4, y ), new Point(x + 4, y + 8));
					break;
				
				case TabStripPanelIconType.RightArrow:
					x += 4;
					y += 2;
					g.DrawLine(iconPen, new Point(x, y), new Point(x, y + 8));
					g.DrawLine(iconPen, new Point(x, y), new Point(x + 4, y + 4));
					g.DrawLine(iconPen, new Point(x + 4, y + 4), new Point(x, y + 8));
					break;
				
				case TabStripPanelIconType.RightArrowFilled:
					x += 4;
					y += 2;
					g.DrawLine(iconPen, new Point(x, y ), new Point(x, y + 8));
					g.DrawLine(iconPen, new Point(x + 1, y + 1 ), new Point(x + 1, y + 7));
					g.DrawLine(iconPen, new Point(x + 2, y + 2 ), new Point(x + 2, y + 6));
					g.DrawLine(iconPen, new Point(x + 3, y + 3 ), new Point(x + 3, y + 5));
					g.DrawLine(iconPen, new Point(x + 4, y + 4 ), new Point(x + 3, y + 4));
					break;
			}
		}
		#endregion

		#region EnsureVisible
		/// <summary>
		/// Ensures that an item at the specified index is adjusted for visible. 
		/// </summary>
		/// <param name="index">An item index.</param>
		internal void EnsureVisible(int index)
		{
			// Unlike the SelectedIndex setter, -1 is rejected here too.
			if ((index < 0) || (index >= this.items.Count))
				throw new ArgumentException("Index out of bounds.", "index");

			TabStripPanelItem tsi = this.items[index];

			if (this.IsVertical)
			{
				// For the first tab, scroll back so its leading edge sits at indent, the
				// unscrolled start.
				if (index == 0)
					this.OffsetBounds(-1 * tsi.Bounds.Top + this.indent);
				else if (index == this.items.Count - 1)
				{
					if (tsi.Bounds.Top + tsi.Bounds.Height + this.indent >= this.tabAreaHeight)
						this.OffsetBounds(this.tabAreaHeight - (tsi.Bounds.Top + tsi.Bounds.Height + indent + 1));
					else if (tsi.Bounds.Top < 5 * this.indent)
						this.OffsetBounds(5 * this.indent - tsi.Bounds.Top);
				}
				else
				{
					if (tsi.Bounds.Top + tsi.Bounds.Width + 5 * this.indent >= this.tabAreaHeight)
						this.OffsetBounds(this.tabAreaHeight - (tsi.Bounds.Top + tsi.Bounds.Height + 5 * indent + 1));
					if (tsi.Bounds.Top < 5 * this.indent)
						this.OffsetBounds(5 * this.indent - tsi.Bounds.Top);
				}
			}
			else
			{
				// For the first tab, scroll back so its left edge sits at indent.
				if (index == 0)
					this.OffsetBounds(-1 * tsi.Bounds.Left + this.indent);
				else if (index == this.items.Count - 1)
				{
					// For the last tab, keep indent clear at the end if it overruns, otherwise
					// keep a 5 * indent margin at the start.
					if (tsi.Bounds.Left + tsi.Bounds.Width + this.indent >= this.tabAreaWidth)
						this.OffsetBounds(this.tabAreaWidth - (tsi.Bounds.Left + tsi.Bounds.Width + indent + 1));
					else if (tsi.Bounds.Left < 5 * this.indent)
						this.OffsetBounds(5 * this.indent - tsi.Bounds.Left);
				}
				else
				{
					// A middle tab keeps a 5 * indent margin at both ends. For example,
					// tabAreaWidth 300, indent 4 and a tab at Left 280, Width 60: 280 + 60 + 20 >=
					// 300, so the offset is 300 - 361 = -61 and the tab moves to Left 219. The
					// second check is also applied when the first has already run.
					if (tsi.Bounds.Left + tsi.Bounds.Width + 5 * this.indent >= this.tabAreaWidth)
						this.OffsetBounds(this.tabAreaWidth - (tsi.Bounds.Left + tsi.Bounds.Width + 5 * indent + 1));
					if (tsi.Bounds.Left < 5 * this.indent)
						this.OffsetBounds(5 * this.indent - tsi.Bounds.Left);
				}
			}
			
			// Repaints after any scroll, even when no offset was applied.
			this.Invalidate();
		}
		#endregion

		#region GetInBetweenColor
		private Color GetInBetweenColor(Color color1, Color color2, float percentage)
		{
			// Linear mix per channel: a percentage of 0 gives color1 and 1 gives color2. For
			// example, R 200 toward 100 at 0.25 gives 200 - 100 * 0.25 = 175.
			byte red =   (byte)(color1.R - (color1.R - color2.R) * percentage);
			byte green = (byte)(color1.G - (color1.G - color2.G) * percentage);
			byte blue =  (byte)(color1.B - (color1.B - color2.B) * percentage);

			// FromArgb with three components yields a fully opaque color.
			return Color.FromArgb(red, green, blue);
		}
		#endregion

		#region GetMixColorForHLS
		private Color GetMixColorForHLS(float h, float s)
		{
			// Maps a hue in degrees to a fixed pastel. For example, 240 falls in (210, 245] and
			// gives LightSkyBlue; 350 and 20 both give Salmon, since the last range wraps around
			// 0.
			Color color = Color.OldLace;
			if ((h > 30) && (h <= 80))
				color = Color.Khaki;
			else if ((h > 80) && (h <= 150))
				color = Color.PaleGreen;
			else if ((h > 150) && (h <= 210))
				color = Color.PaleTurquoise;
			else if ((h > 210) && (h <= 245))
				color = Color.LightSkyBlue;
			else if ((h > 245) && (h <= 295))
				color = Color.MediumPurple;
			else if ((h > 295) && (h <= 330))
				color = Color.LightPink;
			else if ((h > 330) || (h <= 30))
				color = Color.Salmon;

			return color;
		}
		#endregion

		#region IsDesignMode
		/// <summary>
		/// Gets whether the control is in "Design Mode".
		/// </summary>
		internal bool IsDesignMode
		{
			get
			{
				// Exposes the protected DesignMode so TabStripPanelItemCollection.OnClear can read
				// it.
				return this.DesignMode;
			}
		}
		#endregion

		#region IsVertical
		private bool IsVertical
		{
			get
			{
				// Vertical layout exists only in Hover style; all other styles are laid out
				// horizontally whatever Alignment says.
				if (this.style != TabStripPanelStyle.Hover)
					return false;

				switch (this.alignment)
				{
					case TabStripPanelAlignment.Left:
					case TabStripPanelAlignment.Right:
						return true;
					default:
						return false;
				}
			}
		}
		#endregion

		#region MeasureItemHeight
		private int MeasureItemHeight(Graphics g, int index)
		{
			TabStripPanelItem tsi = this.items[index];

			int height = 0;
			// Null text contributes no length. With DirectionVertical, text runs top to bottom, so
			// the measured Height is the text's length along the column.
			if (tsi.Text != null)
			{
				StringFormat format = new StringFormat(StringFormat.GenericTypographic);
				format.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.DirectionVertical;
				height = (int)g.MeasureString(tsi.Text, this.Font, new PointF(0, 0), format).Height;
			}
			
			// An image adds its height plus one padding, and the tab gets a padding at each end:
			// text + image + 3 * padding when both are present.
			if ((tsi.ImageIndex != -1) && (this.imagelist != null))
				height += this.imagelist.ImageSize.Height + padding;
			height += padding * 2;
			
			return height;
		}
		#endregion

		#region MeasureItemWidth
		private int MeasureItemWidth(Graphics g, int index)
		{
			TabStripPanelItem tsi = this.items[index];

			int width = 0;
			if (tsi.Text != null)
			{
				// Mirrors OnPaint: the selected DocumentList tab is measured in bold so its wider
				// text fits.
				if ((this.boldSelectedItem) && (index == this.selectedIndex) && (this.style == TabStripPanelStyle.DocumentList))
					width = (int)g.MeasureString(tsi.Text, new Font(this.Font, FontStyle.Bold)).Width;
				else
					width = (int)g.MeasureString(tsi.Text, this.Font).Width;
			}
			
			// Width is text + image + 3 * padding when both are present; OnPaint's text rectangle
			// relies on that same sum.
			if ((tsi.ImageIndex != -1) && (this.imagelist != null))
				width += this.imagelist.ImageSize.Width + padding;
			width += padding * 2;
			
			return width;
		}
		#endregion

		#region OffsetBounds
		private void OffsetBounds(int offset)
		{
			bool isVertical = this.IsVertical;
			// startPos moves with the tabs, so later scroll clamps and button states see the same
			// position.
			this.startPos += offset;

			for (int i = 0; i < items.Count; i++)
			{
				// Bounds is a field of the item class, so Offset changes the stored Rectangle in
				// place; through a property it would change a copy.
				if (isVertical)
					items[i].Bounds.Offset(0, offset);
				else
					items[i].Bounds.Offset(offset, 0);
			}
			
			// Scrolling can reveal or hide tabs at either end, so the arrow states are refreshed
			// on every move.
			this.SetButtonEnabledStates();
		}
		#endregion

		#region RGBtoHSL
		private void RGBtoHSL(int r, int g, int b, ref float h, ref float s, ref float l)
		{
			// Channels are scaled to 0..1 first. For example, RGB (0, 0, 255) gives l 0.5, s 1 and
			// h 4 * 60 = 240.
			float fR = r / (float)255;
			float fG = g / (float)255;
			float fB = b / (float)255;

			float min = Math.Min(fR, Math.Min(fG, fB));
			float max = Math.Max(fR, Math.Max(fG, fB));
			
			l = (max + min) / 2f;
			// Equal channels (a gray) have no hue or saturation, so both are 0 and the hue
			// calculation, which would divide by zero, is skipped.
			if (max == min)
			{
				s = 0;
				h = 0;
				return;
			}

			// Standard HSL saturation, with the divisor depending on whether lightness is below
			// one half.
			if (l < 0.5f)
				s = (max - min) / (max + min);
			else
				s = (max - min) / (2f - max - min);

			float delta = max - min;
			// The hue sector comes from the largest channel: red near 0, green near 2 and blue
			// near 4, times 60 degrees.
			if (fR == max)
				h = (fG - fB) / delta;
			else if (fG == max)
				h = 2f + (fB - fR) / delta;
			else if (fB == max)
				h = 4f + (fR - fG) / delta;
			
			h = h * 60f;
			// A negative hue wraps into 0..360. For example, (255, 0, 128) gives -0.502 * 60 =
			// -30.1, which becomes 329.9.
			if (h < 0)
				h = h + 360;
		}
		#endregion

		#region SetButtonEnabledStates
		private void SetButtonEnabledStates()
		{
			if (this.style == TabStripPanelStyle.DocumentList)
			{
				// The left arrow is enabled once the strip has been scrolled so startPos is at or
				// below 0.
				this.leftButtonEnabled = (this.startPos <= 0);
				if (!this.leftButtonEnabled)
					this.leftButtonOver = false;

				// The right arrow is enabled while the last tab's right edge reaches or passes
				// tabAreaWidth; an empty strip disables it.
				if (this.items.Count == 0)
					this.rightButtonEnabled = false;
				else
					this.rightButtonEnabled = (this.items[this.items.Count - 1].Bounds.Left + 
						this.items[this.items.Count - 1].Bounds.Width >= this.tabAreaWidth);
				if (!this.rightButtonEnabled)
					this.rightButtonOver = false;
			}
			else
			{
				// Other styles have no buttons, so both are forced off.
				this.leftButtonEnabled = false;
				this.rightButtonEnabled = false;
			}
		}
		#endregion

		#region UpdateCalculatedColors
		private void UpdateCalculatedColors()
		{
			// Under high contrast the plain system colour is used with no tinting.
			// unselectedTextColor uses the plain system text colour.
			if (SystemInformation.HighContrast)
			{
				this.idealBackColor = SystemColors.Control;
				this.unselectedTextColor = SystemColors.ControlText;
				return;
			}

			// Determine ideal back color
			float h = 0, s = 0, l = 0;
			// HSL of the system Control color decides the tint.
			RGBtoHSL(SystemColors.Control.R, SystemColors.Control.G, SystemColors.Control.B, ref h, ref s, ref l);
			Color mixColor;
			// Below 0.15 saturation the system color carries little hue, so a fixed mix color is
			// used: the system color moves three-quarters of the way toward a lightened version of
			// it.
			if (s < 0.15f)
			{
				mixColor = Color.FromArgb(248, 249, 242);
				this.idealBackColor = this.GetInBetweenColor(SystemColors.Control,
					ControlPaint.Light(mixColor, 0.5f), 0.75f);
			}
			else
			{
				// Otherwise the hue picks a pastel, the system color moves a quarter of the way
				// toward it and is lightened. The unselected text color then moves ControlText 35
				// percent toward whichever mix color was chosen.
				mixColor = this.GetMixColorForHLS(h, s);
				this.idealBackColor = ControlPaint.Light(this.GetInBetweenColor(SystemColors.Control,
					mixColor, 0.25F), 0.75f);
			}

			// Determine ideal text color
			this.unselectedTextColor = this.GetInBetweenColor(SystemColors.ControlText, mixColor, 0.35f);
		}
		#endregion
		
		#region About
		/// <summary>
		/// Displays the About dialog.
		/// </summary>
		public void About()
		{
			// Same modal dialog as the constructor and the designer verb, available to callers at
			// run time.
			AboutControlForm activeForm = new AboutControlForm();
			activeForm.ShowDialog();
			activeForm = null;
		}
		#endregion
	}
	#endregion
}
