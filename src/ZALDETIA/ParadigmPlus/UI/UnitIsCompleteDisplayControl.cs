// Missing type of part 016 (the WPF configurator controls), written from its callers: the panel shown when the unit
// is complete, offering to mull another unit or to assess the mull.
using System.Windows;
using System.Windows.Controls;

namespace ZALDETIA.ParadigmPlus.UI
{
    public class UnitIsCompleteDisplayControl : UserControl
    {
        public readonly Button butMull = new Button();
        public readonly Button butAssessMull = new Button();

        public UnitIsCompleteDisplayControl()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(butMull);
            panel.Children.Add(butAssessMull);
            Content = panel;
        }

        /// <summary>Shows the mull button when mulling is possible, and the assess button when assessment mulling is on.</summary>
        public void SetMullVisibility(bool canMull, bool enableAssessmentMulling)
        {
            butMull.Visibility = canMull ? Visibility.Visible : Visibility.Collapsed;
            butAssessMull.Visibility = enableAssessmentMulling ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
