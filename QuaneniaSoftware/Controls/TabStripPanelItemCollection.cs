using System;
using System.Collections;

namespace QuaneniaSoftware.Controls
{
	#region TabStripPanelItemCollection Class
	/// <summary>
	/// Represents a collection of <see cref="TabStripPanelItem"/> objects.
	/// </summary>
	public class TabStripPanelItemCollection : CollectionBase
	{
		private TabStripPanel owner;

		/// <summary>
		/// Initializes a new instance of <see cref="TabStripPanelItemCollection"/>.
		/// </summary>
		/// <param name="owner">The <see cref="TabStripPanel"/> that owns this collection.</param>
		protected internal TabStripPanelItemCollection(TabStripPanel owner)
			: base()
		{
			if (owner == null) throw new ArgumentNullException("owner");
			this.owner = owner;
		}

		#region Add
		/// <summary>
		/// Adds a <see cref="TabStripPanelItem"/> to the collection.
		/// </summary>
		/// <param name="item">An item to be added.</param>
		/// <returns>The index of the item added.</returns>
		public int Add(TabStripPanelItem item)
		{
			int i =  this.List.Add(item);
			// List.Add runs OnInsert, which assigns ownership, before the bounds are recalculated.
			this.owner.RecalculateBounds();
			this.owner.Invalidate();
			return i;
		}
		#endregion

		#region AddRange
		/// <summary>
		/// Adds a range of <see cref="TabStripPanelItem"/> objects to the collection.
		/// </summary>
		/// <param name="items">The objects to add to the collection.</param>
		public void AddRange(TabStripPanelItem[] items)
		{
			if (items == null) throw new ArgumentNullException("items");
			// Bounds are recalculated once after the whole range rather than per item.
			for (int i = 0; i < items.Length; i++)
				this.List.Add(items[i]);
			this.owner.RecalculateBounds();
			this.owner.Invalidate();
		}
		#endregion

		#region Contains
		/// <summary>
		/// Checks whether this item is already in the item list.
		/// </summary>
		/// <param name="item">An item to be located.</param>
		/// <returns><b>True</b> if the object is already in the collection</returns>
		public bool Contains(TabStripPanelItem item)
		{
			return this.List.Contains(item);
		}
		#endregion

		#region IndexOf
		/// <summary>
		/// Returns the index of a <see cref="TabStripPanelItem"/> in the collection. If the item is not found in the collection, -1 is returned.
		/// </summary>
		/// <param name="item">An item to be located.</param>
		/// <returns>The index of the item.</returns>
		public int IndexOf(TabStripPanelItem item)
		{
			return this.List.IndexOf(item);
		}
		#endregion

		#region Insert
		/// <summary>
		/// Inserts an item to the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where the item should be inserted.</param>
		/// <param name="item">An item to be inserted.</param>
		public void Insert(int index, TabStripPanelItem item)
		{
			this.List.Insert(index, item);
			this.owner.RecalculateBounds();
			this.owner.Invalidate();
		}
		#endregion

		#region Remove
		/// <summary>
		/// Removes an item from the collection.
		/// </summary>
		/// <param name="item">The item to remove from the collection. If the item is not in the collection, no action is taken.</param>
		public void Remove(TabStripPanelItem item)
		{
			this.List.Remove(item);
			this.owner.RecalculateBounds();
			this.owner.Invalidate();
		}
		#endregion

		#region Indexer
		/// <summary>
		/// Gets or sets the item at the specified index.
		/// </summary>
		public TabStripPanelItem this[int index] 
		{
			get
			{
				return (TabStripPanelItem)this.List[index];
			}
			set
			{
				// Replacing an item does not recalculate bounds or repaint. OnSet only reassigns
				// ownership.
				this.List[index] = value;
			}
		}
		#endregion

		#region Owner
		/// <summary>
		/// Gets the control that owns this collection.
		/// </summary>
		public TabStripPanel Owner
		{
			get
			{
				return this.owner;
			}
		}
		#endregion

		#region OnClear
		/// <summary>
		/// Performs additional custom processes before clearing the contents of the <see cref="CollectionBase"/> instance.
		/// </summary>
		/// <exception cref="NotSupportedException">The <see cref="CollectionBase"/> instance is read-only. </exception>
		protected override void OnClear()
		{
			// Do not reset the selected index if design mode is enabled and the tab area is initializing.
			if ((!owner.IsDesignMode) || (owner.IsHandleCreated))
				owner.selectedIndex = -1;
			
			// ItemsClearing is raised before the list empties, so handlers can still read the
			// items.
			this.owner.OnItemsClearing(EventArgs.Empty);
		}
		#endregion

		#region OnInsert
		/// <summary>
		/// Assigns this collection as the owner of an item being inserted.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert value.</param>
		/// <param name="value">The new value of the element at index.</param>
		protected override void OnInsert(int index, Object value)
		{
			TabStripPanelItem item = value as TabStripPanelItem;
			if (item != null)
				item.Owner = this;
		}
		#endregion

		#region OnSet
		/// <summary>
		/// Assigns this collection as the owner of an item being set.
		/// </summary>
		/// <param name="index">The zero-based index at which oldValue can be found.</param>
		/// <param name="oldValue">The value to replace with newValue.</param>
		/// <param name="newValue">The new value of the element at index.</param>
		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			TabStripPanelItem item = newValue as TabStripPanelItem;
			if (item != null)
				item.Owner = this;
		}
		#endregion

		#region OnRemove
		/// <summary>
		/// Performs additional custom processes when removing a value from the <see cref="CollectionBase"/> instance.
		/// </summary>
		/// <param name="index">The zero-based index at which value can be found. </param>
		/// <param name="value">The value of the element to remove from <see cref="CollectionBase"/> instance. </param>
		/// <exception cref="NotSupportedException">The <see cref="CollectionBase"/> instance is read-only.-or- The <see cref="CollectionBase"/> has a fixed size. </exception>
		protected override void OnRemove(int index, Object value)
		{
			// Runs before the element leaves the list, so handlers still see it. If the selected
			// item is removed, selection moves forward first, which hides its bound control. When
			// it is the last item, OnRemoveComplete moves the selection to the new last tab.
			owner.OnItemRemoving(EventArgs.Empty);
			if (index == owner.selectedIndex)
				owner.SelectNext(false);
		}
		#endregion

		#region OnRemoveComplete
		/// <summary>
		/// Keeps the selected index on the same tab after a removal, or on the new last tab when
		/// the selected last tab was removed; -1 when the list is empty.
		/// </summary>
		/// <param name="index">The zero-based index at which value was found. </param>
		/// <param name="value">The value of the element removed from the <see cref="CollectionBase"/> instance. </param>
		protected override void OnRemoveComplete(int index, Object value)
		{
			if ((index < owner.selectedIndex) || (owner.selectedIndex >= this.Count))
				owner.selectedIndex--;
		}
		#endregion
	}
	#endregion
}
