namespace QuaneniaSoftware.Controls {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    
    /// <summary>
    /// Represents an item within a <see cref="TabStripPanelItemCollection"/> collection.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TabStripPanelItemTypeConverter))]
    public sealed class TabStripPanelItem {
        // Internal variables
        internal Rectangle Bounds;
        /// <summary>
        /// Set by the collection on insert and cleared on removal; while null, property changes
        /// trigger no redraw and EnsureVisible does nothing.
        /// </summary>
        internal TabStripPanelItemCollection Owner;
        /// <summary>
        /// Scratch width used by the owning panel's layout; not part of equality or serialization.
        /// </summary>
        internal int TempWidth;
        // Private variables
        private Control boundControl;
        /// <summary>
        /// -1 means no image; Insert skips the image list check for this value.
        /// </summary>
        private int imageIndex = -1;
        private object tag;
        private string text;

        /// <summary>
        /// Creates a new <see cref="TabStripPanelItem"/> instance.
        /// </summary>
        public TabStripPanelItem() : this("", -1, null, null) {}
        
        /// <summary>
        /// Creates a new <see cref="TabStripPanelItem"/> instance.
        /// </summary>
        /// <param name="text">A <see cref="string"/> containing the text of the item.</param>
        public TabStripPanelItem(string text) : this(text, -1, null, null) {}

        /// <summary>
        /// Creates a new <see cref="TabStripPanelItem"/> instance.
        /// </summary>
        /// <param name="text">A <see cref="string"/> containing the text of the item.</param>
        /// <param name="imageIndex">The index of an image in the <see cref="ImageList"/> of the parent <see cref="TabStrip"/>.</param>
        public TabStripPanelItem(string text, int imageIndex) : this(text, imageIndex, null, null) {}
        
        /// <summary>
        /// Creates a new <see cref="TabStripPanelItem"/> instance.
        /// </summary>
        /// <param name="text">A <see cref="string"/> containing the text of the item.</param>
        /// <param name="imageIndex">The index of an image in the <see cref="ImageList"/> of the parent <see cref="TabStrip"/>.</param>
        /// <param name="tag">An <see cref="object"/> containing data about the item.</param>
        public TabStripPanelItem(string text, int imageIndex, object tag) : this(text, imageIndex, tag, null) {}
        
        /// <summary>
        /// Creates a new <see cref="TabStripPanelItem"/> instance.
        /// </summary>
        /// <param name="text">A <see cref="string"/> containing the text of the item.</param>
        /// <param name="imageIndex">The index of an image in the <see cref="ImageList"/> of the parent <see cref="TabStrip"/>.</param>
        /// <param name="boundControl">The <see cref="Control"/> to make visible/invisible when this item is selected/unselected.</param>
        public TabStripPanelItem(string text, int imageIndex, Control boundControl) : this(text, imageIndex, null, boundControl) {}
        
        /// <summary>
        /// Creates a new <see cref="TabStripPanelItem"/> instance.
        /// </summary>
        /// <param name="text">A <see cref="string"/> containing the text of the item.</param>
        /// <param name="tag">An <see cref="object"/> containing data about the item.</param>
        public TabStripPanelItem(string text, object tag) : this(text, -1, tag, null) {}
        
        /// <summary>
        /// Creates a new <see cref="TabStripPanelItem"/> instance.
        /// </summary>
        /// <param name="text">A <see cref="string"/> containing the text of the item.</param>
        /// <param name="imageIndex">The index of an image in the <see cref="ImageList"/> of the parent <see cref="TabStrip"/>.</param>
        /// <param name="tag">An <see cref="object"/> containing data about the item.</param>
        /// <param name="boundControl">The <see cref="Control"/> to make visible/invisible when this item is selected/unselected.</param>
        public TabStripPanelItem(string text, int imageIndex, object tag, Control boundControl) : base() {
            // Fields are assigned directly, so no owner notification runs; a new item has no owner
            // yet anyway.
            this.boundControl = boundControl;
            this.imageIndex = imageIndex;
            this.tag = tag;
            this.text = text;
        }

        /// <summary>
        /// Gets the <see cref="Control"/> to make visible/invisible when this item is selected/unselected.
        /// </summary>
        /// <value>The <see cref="Control"/> to make visible/invisible when this item is selected/unselected.</value>
        [DefaultValue(null),
            Category("Behavior"), Description("The control to make visible/invisible when this item is selected/unselected.")]
        public Control BoundControl {
            // Setting this does not redraw or change visibility; the collection only hides it at
            // insert time when it is not the selected item.
            get { return this.boundControl; }
            set { this.boundControl = value; }
        }

        /// <summary>
        /// Makes sure the item is visibible.
        /// </summary>
        public void EnsureVisible() {
            // Looks the item up by value equality, so an equal item earlier in the same collection
            // supplies the index instead.
            if (this.Owner != null)
                this.Owner.Owner.EnsureVisible(this.Owner.IndexOf(this));
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (!(obj is TabStripPanelItem)) return false;
            TabStripPanelItem item1 = this;
            TabStripPanelItem item2 = (TabStripPanelItem)obj;
            // Text is compared by value, and two null texts count as equal.
            if ((item1.text == null || item2.text == null) ? !(item1.text == null && item2.text == null) : item1.text != item2.text) return false;
            if (item1.imageIndex != item2.imageIndex) return false;
            // Tag is compared by reference through the object operator, so two boxed equal numbers
            // are not equal here.
            if ((item1.tag == null || item2.tag == null) ? !(item1.tag == null && item2.tag == null) : item1.tag != item2.tag) return false;
            // Bound controls must be the same instance.
            if (item1.boundControl != item2.boundControl) return false;
            return true;
        }

        /// <summary>
        /// Serves as a hash function for a particular <see cref="Object"/> type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="Object"/>.</returns>
        public override int GetHashCode() {
            // Uses only the text, which keeps equal items with equal hash codes; the hash changes
            // whenever Text is set, so do not keep items in a hashed set while editing them.
            return this.text == null ? 0 : this.text.GetHashCode();
        }

        /// <summary>
        /// Gets or sets the index of an image within the <see cref="ImageList"/> to be displayed.
        /// </summary>
        /// <value>An <see cref="int"/> specifying the index of the icon to be displayed with this item.</value>
        [DefaultValue(-1),
            Category("Appearance"), Description("The index of an image within the ImageList to be displayed.")]
        public int ImageIndex {
            get { return this.imageIndex; }
            set {
                // No range check against the image list here, unlike Insert; the new index is
                // stored as given.
                this.imageIndex = value;
                if (this.Owner != null)
                    this.Owner.ItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets the object that contains data about the item.
        /// </summary>
        /// <value>An <see cref="object"/> containing data about the item.</value>
        [DefaultValue(null), Browsable(false), 
            Category("Data"), Description("The object that contains data about the item.")]
        public object Tag {
            // Tag changes do not affect display, so no redraw is requested.
            get { return this.tag; }
            set { this.tag = value; }
        }

        /// <summary>
        /// Gets or sets the text of the item.
        /// </summary>
        [DefaultValue(null),
            Category("Appearance"), Description("The text of the item.")]
        public string Text {
            get { return this.text; }
            set {
                // Any change, including to null, forces the owner to recompute tab bounds and
                // repaint.
                this.text = value;
                if (this.Owner != null)
                    this.Owner.ItemChanged();
            }
        }

        /// <summary>
        /// Returns a displayable string representation of the item.
        /// </summary>
        /// <returns>The text of the item.</returns>
        public override string ToString() {
            // May return null when the text is null.
            return this.text;
        }

    }
}
