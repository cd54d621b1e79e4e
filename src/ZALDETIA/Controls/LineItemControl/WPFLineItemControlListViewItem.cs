/*
 * Registers six bool dependency properties on a ListViewItem subclass and wraps each one in a CLR
 * property that only calls GetValue or SetValue. Every flag starts false and has no change
 * callback, so setting one runs no code here. A flag takes effect only through a style trigger or
 * binding that reads it. The flags are independent of each other, so whatever code sets them must
 * keep them consistent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// A row of the line-item list. Its flags are dependency properties so the list's styles can
    /// trigger on them (a line master with several children, the last child drawn, ...).
    /// </summary>
    public class WPFLineItemControlListViewItem : ListViewItem
    {
        /// <summary>
        /// Each registration uses the owner type and the wrapper's own name, which is how style
        /// triggers and XAML find the property; renaming one side without the other breaks that
        /// lookup.
        /// </summary>
        public static readonly DependencyProperty IsLineItemProperty = DependencyProperty.Register("IsLineItem", typeof(bool), typeof(WPFLineItemControlListViewItem), new PropertyMetadata(false));
        public static readonly DependencyProperty IsLineItemMasterProperty = DependencyProperty.Register("IsLineItemMaster", typeof(bool), typeof(WPFLineItemControlListViewItem), new PropertyMetadata(false));
        public static readonly DependencyProperty IsLineItemWithSiblingsProperty = DependencyProperty.Register("IsLineItemWithSiblings", typeof(bool), typeof(WPFLineItemControlListViewItem), new PropertyMetadata(false));
        /// <summary>
        /// This flag and the next one are set separately, so a master whose children are partly
        /// hidden can have this one true and IsLineItemMasterWithMultipleVisibleChildren false;
        /// nothing here derives one from the other.
        /// </summary>
        public static readonly DependencyProperty IsLineItemMasterWithMultipleChildrenProperty = DependencyProperty.Register("IsLineItemMasterWithMultipleChildren", typeof(bool), typeof(WPFLineItemControlListViewItem), new PropertyMetadata(false));
        public static readonly DependencyProperty IsLineItemMasterWithMultipleVisibleChildrenProperty = DependencyProperty.Register("IsLineItemMasterWithMultipleVisibleChildren", typeof(bool), typeof(WPFLineItemControlListViewItem), new PropertyMetadata(false));
        public static readonly DependencyProperty IsLineItemLastVisualChildProperty = DependencyProperty.Register("IsLineItemLastVisualChild", typeof(bool), typeof(WPFLineItemControlListViewItem), new PropertyMetadata(false));

        /// <summary>
        /// XAML and style setters call SetValue directly and skip these wrappers, so logic added to
        /// a setter would not run for them.
        /// </summary>
        public bool IsLineItem
        {
            get { return (bool)GetValue(IsLineItemProperty); }
            set { SetValue(IsLineItemProperty, value); }
        }

        public bool IsLineItemMaster
        {
            get { return (bool)GetValue(IsLineItemMasterProperty); }
            set { SetValue(IsLineItemMasterProperty, value); }
        }

        public bool IsLineItemWithSiblings
        {
            get { return (bool)GetValue(IsLineItemWithSiblingsProperty); }
            set { SetValue(IsLineItemWithSiblingsProperty, value); }
        }

        public bool IsLineItemMasterWithMultipleChildren
        {
            get { return (bool)GetValue(IsLineItemMasterWithMultipleChildrenProperty); }
            set { SetValue(IsLineItemMasterWithMultipleChildrenProperty, value); }
        }

        public bool IsLineItemMasterWithMultipleVisibleChildren
        {
            get { return (bool)GetValue(IsLineItemMasterWithMultipleVisibleChildrenProperty); }
            set { SetValue(IsLineItemMasterWithMultipleVisibleChildrenProperty, value); }
        }

        public bool IsLineItemLastVisualChild
        {
            get { return (bool)GetValue(IsLineItemLastVisualChildProperty); }
            set { SetValue(IsLineItemLastVisualChildProperty, value); }
        }
    }
}
