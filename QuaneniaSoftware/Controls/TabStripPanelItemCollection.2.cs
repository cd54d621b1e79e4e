namespace QuaneniaSoftware.Controls {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    
    /// <summary>
    /// Represents a collection of <see cref="TabStripPanelItem"/> instances.
    /// </summary>
    [Serializable]
    public sealed class TabStripPanelItemCollection : IList, ICollection, IEnumerable {
        // Internal variables
        internal TabStripPanel Owner;
        // Private variables
        private ArrayList items;

        /// <summary>
        /// Initializes an instance of the <see cref="TabStripPanelItemCollection"/> class.
        /// </summary>
        /// <param name="owner">The <see cref="TabStripPanel"/> to which this collection belongs.</param>
        internal TabStripPanelItemCollection(TabStripPanel owner) : base() {
            // The panel owner is required; almost every member dereferences it without a null
            // check.
            this.Owner = owner;
            this.items = new ArrayList();
        }

        /// <summary>
        /// Returns whether the specified image index exists in the image list.
        /// </summary>
        /// <param name="index">An <see cref="int"/> specifying the image index to search for.</param>
        /// <returns><b>true</b> if the image index was found; otherwise <b>false</b>.</returns>
        internal bool CheckImageListForIndex(int index) {
            // With no image list yet, any index is accepted, so a later image list may lack it.
            if (this.Owner.ImageList == null)
                return true;
            else {
                // Validity is tested by reading the image and treating any exception as an index
                // outside the list.
                try {
                    ImageList.ImageCollection coll = this.Owner.ImageList.Images;
                    Image image = coll[index];
                }
                catch {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Called when a change to an item has occurred that affects its display.
        /// </summary>
        internal void ItemChanged() {
            // Bounds must be recomputed before the repaint, or the repaint uses stale tab sizes.
            this.Owner.RecalculateBounds();
            this.Owner.Invalidate();
        }

        /// <summary>
        /// Adds an item to the end of the <see cref="TabStripPanelItemCollection"/> instance.
        /// </summary>
        /// <param name="item">The item to be added to the end of the <see cref="TabStripPanelItemCollection"/> instance.</param>
        /// <returns>The position into which the new item was inserted.</returns>
        int IList.Add(object item) {
            // Throws InvalidCastException for a non-item argument.
            return this.Add((TabStripPanelItem)item);
        }

        /// <summary>
        /// Determines whether this collection contains the specified value.
        /// </summary>
        /// <param name="item">The item to locate.</param>
        /// <returns><b>true</b> if the <see cref="TabStripPanelItemCollection"/> contains the item; otherwise <b>false</b>.</returns>
        bool IList.Contains(object item) {
            return this.Contains((TabStripPanelItem)item);
        }

        /// <summary>
        /// Copies elements of the collection into an <see cref="Array"/>, starting at a particular index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from collection. The <see cref="Array"/> must have indexing that begins at zero. </param>
        /// <param name="index">A 32-bit integer that represents the index in the <see cref="Array"/> at which copying begins. </param>
        void ICollection.CopyTo(Array array, int index) {
            this.CopyTo(array, index);
        }

        /// <summary>
        /// Gets an <see cref="IEnumerator"/> instance for the entire <see cref="TabStripPanelItemCollection"/> instance.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> instance for the entire <see cref="TabStripPanelItemCollection"/> instance.</returns>
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Returns the index of the specified item in the collection.
        /// </summary>
        /// <param name="item">The item to locate in the collection.</param>
        /// <returns>The index of the specified item in the collection.</returns>
        int IList.IndexOf(object item) {
            return this.IndexOf((TabStripPanelItem)item);
        }

        /// <summary>
        /// Inserts an item into the <see cref="TabStripPanelItemCollection"/> instance at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which the item should be inserted.</param>
        /// <param name="item">The item to insert into the <see cref="TabStripPanelItemCollection"/> instance.</param>
        void IList.Insert(int index, object item) {
            this.Insert(index, (TabStripPanelItem)item);
        }

        /// <summary>
        /// Gets a value indicating whether the collection has a fixed size.
        /// </summary>
        /// <value><b>true</b> if the collection has a fixed size; otherwise, <b>false</b>.</value>
        bool IList.IsFixedSize {
            get { return this.IsFixedSize; }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        /// <value><b>true</b> if the collection is read-only; otherwise, <b>false</b>.</value>
        bool IList.IsReadOnly {
            get { return this.IsReadOnly; }
        }

        /// <summary>
        /// Gets whether the collection is synchronized.
        /// </summary>
        /// <value><b>true</b> if the collection is synchronized; otherwise <b>false</b>.</value>
        bool ICollection.IsSynchronized {
            get { return this.IsSynchronized; }
        }

        /// <summary>
        /// Removes the specified item from the <see cref="TabStripPanelItemCollection"/> instance.
        /// </summary>
        /// <param name="item">The item to remove from the <see cref="TabStripPanelItemCollection"/> instance.</param>
        void IList.Remove(object item) {
            this.Remove((TabStripPanelItem)item);
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
        /// <value>An object that can be used to synchronize access to the collection.</value>
        object ICollection.SyncRoot {
            get { return this.SyncRoot; }
        }

        /// <summary>
        /// Gets or sets the item at the specified index.
        /// </summary>
        /// <value>The item at the specified index.</value>
        object IList.this[int index] {
            get { return this[index]; }
            set { this[index] = (TabStripPanelItem)value; }
        }

        /// <summary>
        /// Adds an item to the end of the <see cref="TabStripPanelItemCollection"/> instance.
        /// </summary>
        /// <param name="item">The item to be added to the end of the <see cref="TabStripPanelItemCollection"/> instance.</param>
        /// <returns>The position into which the new item was inserted.</returns>
        public int Add(TabStripPanelItem item) {
            // Appending is an insert at Count, so all selection and image rules of Insert apply.
            int index = this.items.Count;
            this.Insert(index, item);
            return index;
        }

        /// <summary>
        /// Adds an array of items to the <see cref="TabStripPanelItemCollection"/> instance.
        /// </summary>
        /// <param name="items">An array of <see cref="TabStripPanelItem"/> instances to be added.</param>
        public void AddRange(TabStripPanelItem[] items) {
            if (items == null)
                throw new ArgumentNullException("items");
            // An empty array is rejected rather than ignored.
            if (items.Length == 0)
                throw new ArgumentException("No items found in parameter.", "items");
            for (int index = 0; index < items.Length; index++) {
                // Unlike Insert, a null element throws NullReferenceException, and items added
                // before a failing element stay added.
                if ((items[index].Owner != null) && (items[index].Owner != this))
                    throw new ArgumentException("Item " + index.ToString() + " already has an owner.");
                if (items[index].ImageIndex != -1)
                    if (!this.CheckImageListForIndex(items[index].ImageIndex))
                        throw new ArgumentException("Image index doesn't exist in ImageList.");
                items[index].Owner = this;
                this.items.Add(items[index]);
                if (((this.Owner.SelectedIndex != -1) || (index > 0)) && (items[index].BoundControl != null))
                    items[index].BoundControl.Visible = false;
            }
            // The first items added to an empty strip select index 0; otherwise the selection is
            // untouched since items are appended after it.
            if (this.Owner.SelectedIndex == -1)
                this.Owner.SelectedIndex = 0;
            // One relayout for the whole range instead of one per item.
            this.ItemChanged();
        }

        /// <summary>
        /// Removes all elements from the <see cref="TabStripPanelItemCollection"/> instance.
        /// </summary>
        public void Clear() {
            // Before and after select events fire only if something was selected.
            int oldSelectedIndex = this.Owner.SelectedIndex;
            if (oldSelectedIndex != -1)
                this.Owner.OnBeforeSelect(new EventArgs());
            this.Owner.OnItemsClearing(new EventArgs());
            // Cleared items keep their Owner reference, so they cannot be added to another
            // collection afterwards.
            this.items.Clear();
            // Writes the backing field to avoid the property's own selection handling.
            this.Owner.selectedIndex = -1;
            this.Owner.Invalidate();
            if (oldSelectedIndex != -1)
                this.Owner.OnAfterSelect(new EventArgs());
        }

        /// <summary>
        /// Copies <see cref="TabStripPanelItemCollection"/> instance to an <see cref="Array"/> instance.
        /// </summary>
        /// <param name="array">A one-dimensional <see cref="Array"/> instance within copied elements from the <see cref="TabStripPanelItemCollection"/> instance.  The <see cref="Array"/> must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in the <see cref="Array"/> instance at which copying begins.</param>
        public void CopyTo(Array array, int arrayIndex) {
            this.items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Determines whether this collection contains the specified value.
        /// </summary>
        /// <param name="item">The item to locate.</param>
        /// <returns><b>true</b> if the <see cref="TabStripPanelItemCollection"/> contains the item; otherwise <b>false</b>.</returns>
        public bool Contains(TabStripPanelItem item) {
            // Uses value equality, so an equal but distinct item also counts as contained.
            return this.IndexOf(item) != -1;
        }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        /// <value>The number of items in the collection.</value>
        [Browsable(false)]
        public int Count {
            get { return this.items.Count; }
        }

        /// <summary>
        /// Gets an <see cref="IEnumerator"/> instance for the entire <see cref="TabStripPanelItemCollection"/> instance.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> instance for the entire <see cref="TabStripPanelItemCollection"/> instance.</returns>
        public IEnumerator GetEnumerator() {
            return this.items.GetEnumerator();
        }

        /// <summary>
        /// Returns the index of the specified item in the collection.
        /// </summary>
        /// <param name="item">The item to locate in the collection.</param>
        /// <returns>The index of the specified item in the collection.</returns>
        public int IndexOf(TabStripPanelItem item) {
            // A linear search with Equals; with duplicate equal items it always finds the first.
            if (item == null)
                throw new ArgumentNullException("item");
            for (int index = 0; index < this.items.Count; index++) {
                if (((TabStripPanelItem)this.items[index]).Equals(item))
                    return index;
            }
            return -1;
        }

        /// <summary>
        /// Inserts an item into the <see cref="TabStripPanelItemCollection"/> instance at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which the item should be inserted.</param>
        /// <param name="item">The item to insert into the <see cref="TabStripPanelItemCollection"/> instance.</param>
        public void Insert(int index, TabStripPanelItem item) {
            if (item == null)
                throw new ArgumentNullException("item");
            // Re-inserting an item already owned by this collection is allowed, so the same item
            // may appear twice.
            if ((item.Owner != null) && (item.Owner != this))
                throw new ArgumentException("Item already has an owner.");

            // Check to see if an image list is set and that the image index exists
            if (item.ImageIndex != -1)
                if (!this.CheckImageListForIndex(item.ImageIndex))
                    throw new ArgumentException("Image index doesn't exist in ImageList.");

            // Owner is set before insertion so the selection logic and ItemChanged see a
            // consistent item.
            item.Owner = this;
            this.items.Insert(index, item);
            // The first item into an empty strip becomes selected via the property, which runs the
            // panel's full selection logic.
            if (this.Owner.SelectedIndex == -1)
                this.Owner.SelectedIndex = 0;
            else {
                // Inserting at or before the selection shifts it one right so the same tab stays
                // selected; e.g. selected 2, insert at 1, selected becomes 3.
                if (index <= this.Owner.SelectedIndex)
                    this.Owner.selectedIndex++;
                if (item.BoundControl != null)
                    // Hide the bound control immediately
                    item.BoundControl.Visible = false;
            }
            this.ItemChanged();
        }

        /// <summary>
        /// Gets a value indicating whether the collection has a fixed size.
        /// </summary>
        /// <value><b>true</b> if the collection has a fixed size; otherwise, <b>false</b>.</value>
        public bool IsFixedSize {
            // Reports a growable list to IList callers, matching Add and Remove support.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        /// <value><b>true</b> if the collection is read-only; otherwise, <b>false</b>.</value>
        public bool IsReadOnly {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the collection is synchronized.
        /// </summary>
        /// <value><b>true</b> if the collection is synchronized; otherwise <b>false</b>.</value>
        public bool IsSynchronized {
            // Reports synchronized although no locking is done here.
            get { return true; }
        }

        /// <summary>
        /// Removes the specified item from the <see cref="TabStripPanelItemCollection"/> instance.
        /// </summary>
        /// <param name="item">The item to remove from the <see cref="TabStripPanelItemCollection"/> instance.</param>
        public void Remove(TabStripPanelItem item) {
            if (item == null)
                throw new ArgumentNullException("item");
            // Removes the first item equal by value, which may be a different instance than the
            // argument.
            int index = this.IndexOf(item);
            // In design mode a missing item is ignored, so designer undo and serialization do not
            // throw.
            if (index != -1)
                this.RemoveAt(index);
            else if (!this.Owner.IsDesignMode) {
                throw new ArgumentException("Item not found.", "item");
            }
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index) {
            // Throws ArgumentException, not ArgumentOutOfRangeException, for a bad index.
            if ((index < 0) || (index >= this.items.Count))
                throw new ArgumentException("Index out of bounds.", "index");
            // Saved before removal so the events bracket a change of the selected tab only.
            int oldSelectedIndex = this.Owner.SelectedIndex;
            // Select events fire only when the selected tab itself is removed.
            if (oldSelectedIndex == index)
                this.Owner.OnBeforeSelect(new EventArgs());
            this.Owner.OnItemRemoving(new EventArgs());
            ((TabStripPanelItem)this.items[index]).Owner = null;
            // Owner is cleared first so the removed item can be added elsewhere.
            this.items.RemoveAt(index);
            // Removing the last item leaves nothing selected.
            if (this.items.Count == 0) {
                this.Owner.selectedIndex = -1;
            }
            else {
                // Removing before the selection shifts it left to keep the same tab; removing the
                // selected last tab moves selection to the new last tab, e.g. 5 tabs, selected 4,
                // remove 4: selected becomes 3.
                if (index < this.Owner.selectedIndex)
                    this.Owner.selectedIndex--;
                else if (this.Owner.selectedIndex >= this.items.Count)
                    this.Owner.selectedIndex = this.items.Count - 1;
            }
            // Layout is recalculated before scrolling so EnsureVisible works on new bounds.
            this.ItemChanged();
            if (this.Owner.selectedIndex != -1) {
                // Scrolling failures are swallowed so removal still completes and the after event
                // fires.
                try {
                    this.Owner.EnsureVisible(this.Owner.selectedIndex);
                }
                catch {}
            }
            if (oldSelectedIndex == index)
                this.Owner.OnAfterSelect(new EventArgs());
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
        /// <value>An object that can be used to synchronize access to the collection.</value>
        public object SyncRoot {
            // The collection itself is the lock object.
            get { return this; }
        }

        /// <summary>
        /// Gets or sets the item at the specified index.
        /// </summary>
        /// <value>The item at the specified index.</value>
        public TabStripPanelItem this[int index] {
            get {
                if ((index < 0) || (index >= this.items.Count))
                    throw new ArgumentException("Index out of bounds.", "index");
                return (TabStripPanelItem)this.items[index];
            }
            set {
                // The replaced item is released and the new one is owned; selection and image
                // checks of Insert are not applied.
                if (value == null)
                    throw new ArgumentNullException("value");
                if ((index < 0) || (index >= this.items.Count))
                    throw new ArgumentException("Index out of bounds.", "index");

                if ((value.Owner != null) && (value.Owner != this))
                    throw new ArgumentException("Item already has an owner.");
                ((TabStripPanelItem)this.items[index]).Owner = null;
                value.Owner = this;
                // Set the value
                this.items[index] = value;
                this.ItemChanged();
            }
        }

        /// <summary>
        /// Returns a displayable string representation of the collection.
        /// </summary>
        /// <returns>A displayable string representation of the collection.</returns>
        public override string ToString() {
            return "(Collection)";
        }

    }
}
