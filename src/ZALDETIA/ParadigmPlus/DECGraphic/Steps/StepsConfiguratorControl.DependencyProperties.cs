namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for StepsConfiguratorControl.xaml
    /// </summary>
    /// <summary>
    /// This class provides the step-by-step configurator.
    /// </summary>
    public partial class StepsConfiguratorControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so both flags default to false until set or bound.
        /// </summary>
        public static readonly DependencyProperty IsSubconfiguratorProperty =
            DependencyProperty.Register("IsSubconfigurator", typeof(bool), typeof(StepsConfiguratorControl));

        /// <summary>
        /// Also a dependency property, so XAML bindings and styles can read or drive it like
        /// IsSubconfigurator.
        /// </summary>
        public static readonly DependencyProperty BehindSubconfiguratorProperty =
            DependencyProperty.Register("BehindSubconfigurator", typeof(bool), typeof(StepsConfiguratorControl));
    }
}
