// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): the drop-down list of a cell; its items are offered as the
// cell's text box suggestions (see iGrid.View_EditingControlShowing).
using System.Collections.Generic;

namespace TenTec.Windows.iGridLib
{
    public class iGDropDownList
    {
        private object m_oSelectedItem;

        /// <summary>The items: plain values or iGDropDownListItem.</summary>
        public List<object> Items { get; } = new List<object>();

        public object SelectedItem
        {
            get { return m_oSelectedItem; }
            set
            {
                m_oSelectedItem = value;
                SelectedItemChanged?.Invoke(this, new iGSelectedItemChangedEventArgs(value));
            }
        }

        public event iGSelectedItemChangedEventHandler SelectedItemChanged;

        /// <summary>The item whose text is Text (null when none is).</summary>
        internal object FindByText(string Text)
        {
            return Items.Find(i => i != null && i.ToString() == Text);
        }
    }

    public class iGDropDownListItem
    {
        public iGDropDownListItem(object Value, string Text)
        {
            this.Value = Value;
            this.Text = Text;
        }

        public object Value { get; set; }
        public string Text { get; set; }

        public override string ToString()
        {
            return Text ?? string.Empty;
        }
    }
}
