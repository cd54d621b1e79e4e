/*
 * WPF view that shows a themed button and opens the mull joinery configurator as a modal dialog.
 * The module assigned through IView must be a MullJoineryButtonModule, because the click handler
 * casts to that type before creating the dialog.
 */
using ZALDETIA.CustomUIFramework;
using ZALDETIA.CustomUIFramework.Utilities;
using ZALDETIA.CustomUIFramework.Views;
using System.Windows.Controls;

namespace GalvaBex.MullJoineryConfigurator
{
    /// <summary>
    /// Interaction logic for MullJoineryControl.xaml
    /// </summary>
    public partial class MullJoineryControl : UserControl, IView
    {
        private string m_sViewName;

        public ZALDETIA.ParadigmPlus.DECGraphic.CustomUI.CustomMullRegionParameters CustomMullParameters
        {
            get;
            set;
        }

        public MullJoineryControl(ZALDETIA.ParadigmPlus.DECGraphic.CustomUI.CustomMullRegionParameters customMullParameters)
        {
            InitializeComponent();
            this.CustomMullParameters = customMullParameters;
            // Theme
            this.btnMullJoinery.Style = ZALDETIA.CommonLibrary.UIHelper.GetStyle(ZALDETIA.CommonLibrary.StyleTarget.eClass, "MullUnit", customMullParameters.ParentStyles); 
        }

        /// <summary>
        /// The module call runs before the dialog is built. The dialog is owned by the window that
        /// holds ParentForm, and the call blocks until the dialog closes.
        /// </summary>
        private void btnMullJoinery_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((MullJoineryButtonModule)this.Module).GetCurrentCustomMullParameters();
            System.Windows.Window window = new FormMullJoineryConfigurator(this.CustomMullParameters, this.Module);
            window.Owner = System.Windows.Window.GetWindow(this.CustomMullParameters.ParentForm);
            window.ShowDialog();
        }

        #region IView Members

        public ZALDETIA.CustomUIFramework.Modularity.IModule Module
        {
            get;
            set;
        }

        /// <summary>
        /// Falls back to the control's Name when no view name was set or the stored name is empty.
        /// </summary>
        public string ViewName
        {
            get
            {
                if (!string.IsNullOrEmpty(m_sViewName))
                    return m_sViewName;
                return this.Name;
            }
            set
            {
                m_sViewName = value;
            }
        }

        #endregion
    }
}
