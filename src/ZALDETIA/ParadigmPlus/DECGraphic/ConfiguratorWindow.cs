// Missing type of part 016 (the WPF configurator controls), written from its callers: the window that hosts a
// configurator control (it shows errors and keeps the layout preferences of the configurator).
using System;
using System.Windows;
using ZALDETIA.Errorhandler;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    public class ConfiguratorWindow : System.Windows.Window
    {
        public ApplicationPrefs ConfiguratorPreferences { get; set; } = new ApplicationPrefs();
        /// <summary>The user reached the product through guided product selection (asked once per session).</summary>
        public bool UsedGuidedProductSelection { get; set; }

        /// <summary>Shows the program's error report dialog for an exception the configurator could not handle.</summary>
        public void DisplayErrorHandlerForm(Exception ex)
        {
            using (ErrorHandler oErrorHandler = new ErrorHandler(ex))
            {
                oErrorHandler.ShowDialog();
            }
        }
    }
}
