/*
 * A removable list entry that keeps the Guid of its item, shows a name with a tooltip, and hands
 * clicks on its remove button to the handler its owner assigns to Remove.
 */
namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using ZALDETIA.CommonLibrary;

    /// <summary>
    /// Interaction logic for StepsSelectedUnit.xaml
    /// </summary>
    public partial class StepsSelectedUnit : UserControl
    {
        public RoutedEventHandler Remove { get; set; }
        public Guid ID { get; set; }

        public StepsSelectedUnit(Guid ID)
        {
            this.InitializeComponent();

            this.ID = ID;
        }

        public void SetDisplayText(string DisplayName, string Tooltip)
        {
            this.tbName.Text = DisplayName;
            this.tbName.ToolTip = Tooltip;
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Remove must be assigned before any click. The entry passes itself rather than the
            // button as sender, so the handler can read ID.
            this.Remove(this, e);
        }

        private void tbName_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // The helper runs only when the tooltip repeats the displayed name, as happens when
            // SetDisplayText gets the same string twice.
            if (string.Equals(this.tbName.Text, this.tbName.ToolTip.ToString()))
            {
                UIHelper.TextBlock_ToolTipOpening(this.tbName, e);
            }
        }
    }
}
