using System;
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.CustomUIFramework.Modularity;
using ZALDETIA.CustomUIFramework.Views;
using ZALDETIA.ParadigmPlus.DECGraphic.CustomUI;
using ZALDETIA.ParadigmPlus.DECGraphic.CustomUIEvents;
using ZALDETIA.User;

namespace GalvaBex.MullJoineryConfigurator
{
    /// <summary>
    /// Module for the custom mull joinery button.
    /// </summary>
    internal class MullJoineryButtonModule : IModule
    {
        #region Initialization

        public MullJoineryButtonModule()
        {

        }

        /// <summary>
        /// Initializes this module
        /// </summary>
        public void Initialize(IModuleInitializationInfo moduleInitializationInfo)
        {
            // Get the module initialization info
            var oCustomMullParams = (CustomMullRegionParameters)moduleInitializationInfo.ModuleInitializationArgs;
            // The cast gives null when no parameters are passed; View then stays null, and the
            // refresh handler passes a null view, which SetMullJoineryButtonVisible ignores.
            if (oCustomMullParams != null)
            {
                // Build our region's module view
                var oMullJoineryControl = new MullJoineryControl(oCustomMullParams);

                // Set our article's module view and this module as it's parent module instance
                View = oMullJoineryControl;
                // The back-reference lets the view reach this module, for example to publish
                // events through its aggregators.
                View.Module = this;
            }

            // Save a reference to the event aggregator so we can access it later
            RegionEventAggregator = moduleInitializationInfo.RegionEventAggregator;
            GlobalEventAggregator = moduleInitializationInfo.GlobalEventAggregator;

            // Subscribe to the event that the configurator is passing information for our module to set the visibility. This is called
            //   on the configurator's initialization process in the module.Configure method in the DECGraphic.config while defining this 
            //   module's region. It is also called when the user clicks within the drawing or changes an option.
            RegionEventAggregator.GetEvent<CustomMullRegionRefreshEvent>().Subscribe(oEventParams =>
            {
                // This runs on configurator start-up, on every click in the drawing and on every
                // option change, so visibility is recomputed from scratch each time.
                SetMullJoineryButtonVisible((MullJoineryControl)View, oEventParams.WindowGroup, oEventParams.User);
            });

            // Subscribe to the event that will send us the current custom mull parameters. This is useful in the case where this
            //   module is in a mull-joinery region as well as another region that requires the parameters. Since the regions are
            //   all one monolithic modules, the event can only allow one subscriber. Here this module acts as dispatcher for the parameters.
            RegionEventAggregator.GetEvent<CustomMullRegionSendCurrentParameters>().Subscribe(oEventParams =>
            {
                // This module is the only allowed subscriber of this event, so it forwards the
                // parameters to its own view.
                SendCurrentCustomMullParameters(oEventParams);
            });
        }

        /// <summary>
        /// This function requests the current custom mull parameters.
        /// </summary>
        public void GetCurrentCustomMullParameters()
        {
            if (RegionEventAggregator != null)
            {
                // Make a call to the dispatcher of the parameters. In this case it will be a separate module that implemented
                // the CustomMullButton Region, since only one module can feed the parameters. Between the two modules, the dispatcher
                // module is the SendCurrentCustomMullParameters event subscriber. If we try subscribing to the event we'll get the
                // exception "SendCurrentCustomMullParameters not designed to allow multiple subscribers."
                CustomMullRegionParameters oEventParams = null; // The sender will fill this in
                // A null payload is published, and the answer comes back through
                // SendCurrentCustomMullParameters, not as a return value.
                RegionEventAggregator.GetEvent<CustomMullRegionGetCurrentParameters>().Publish(oEventParams);
            }
        }

        /// <summary>
        /// Dispatches the custom mull parameters to the listening module(s)
        /// </summary>
        public void SendCurrentCustomMullParameters(CustomMullRegionParameters customMullParams)
        {
            ((MullJoineryControl)View).CustomMullParameters = customMullParams;
        }

        /// <summary>
        /// Sets the visibility on mull joinery configure button.
        /// </summary>
        /// <param name="view">Control instance for the modifier button.</param>
        /// <param name="sourceWindowgroup">Window group whose mull joinery will be configured.</param>
        /// <param name="currentUser">User that is running the configurator.</param>
        private void SetMullJoineryButtonVisible(MullJoineryControl view, ZALDETIA.ParadigmPlus.AWindowGroup sourceWindowgroup, clsUser currentUser)
        {
            // The button starts visible, and each failed check hides it and stops: first security,
            // then mull count, then intersections.
            if (view != null)
            {
                // Default to visible
                view.btnMullJoinery.Visibility = System.Windows.Visibility.Visible;

                // Make sure that joinery related stuff is enabled
                if (currentUser != null && !currentUser.ValidateSecurity("VALDENOR_AllowMullJoinery"))
                {
                    // A null user skips the security check, so the button can still show.
                    view.btnMullJoinery.Visibility = System.Windows.Visibility.Hidden;
                    return;
                }

                // Now make sure that we actually have mulls
                if (sourceWindowgroup.mulls.Count <= 1)
                {
                    // With zero or one mull no intersection can exist. sourceWindowgroup is
                    // dereferenced here without a null check.
                    view.btnMullJoinery.Visibility = System.Windows.Visibility.Hidden;
                    return;
                }

                // Get the mull intersections
                var mullIntersections = MullHelperFunctions.GetAllIntersections(sourceWindowgroup);
                // Both a null list and an empty list hide the button.
                if (mullIntersections == null || mullIntersections != null && mullIntersections.Count == 0)
                {
                    // No joined mulls so no need to display this
                    view.btnMullJoinery.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        #endregion

        #region IModule Members

        /// <summary>
        /// Gets or sets the module's view
        /// </summary>
        public IView View { get; set; }

        /// <summary>
        /// Gets or sets the event aggregator which is used for pub/sub communication 
        /// between all regions that are hosted within the current article/layout
        /// </summary>
        public IEventAggregator RegionEventAggregator { get; set; }

        /// <summary>
        /// Gets or sets the event aggregator which is used for pub/sub communication 
        /// between all regions in the current article/layout and the configurator system
        /// </summary>
        public IEventAggregator GlobalEventAggregator { get; set; }

        /// <summary>
        /// IDisposable interface
        /// </summary>
        public void Dispose()
        {

        }
        #endregion
    }
}
