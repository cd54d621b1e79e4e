/*
 * Creates the date range control for resource scheduling and records the context the control
 * reaches through its Module property. Initialize assigns the view first, then the two event
 * aggregators, then the application object and current user ID cast from the module arguments.
 */
namespace GalvaBex.ResourceScheduling
{
    using System;

    using ZALDETIA.ApplicationObject;
    using ZALDETIA.CustomUIFramework.Events;
    using ZALDETIA.CustomUIFramework.Modularity;
    using ZALDETIA.CustomUIFramework.Views;

    using global::ResourceScheduling.CustomUI;

    public class DateRangeControlModule: IModule, IDisposable
    {
        /// <summary>
        /// Stays null until Initialize assigns it from the module arguments.
        /// </summary>
        public clsApplicationObject AppObject {
            get;
            private set;
        }

        public Guid CurrentUserId
        {
            get; private set;
        }

        public IView View { get; set; }

        public ZALDETIA.CustomUIFramework.Events.IEventAggregator RegionEventAggregator { get; set; }

        public ZALDETIA.CustomUIFramework.Events.IEventAggregator GlobalEventAggregator { get; set; }

        public void Initialize(IModuleInitializationInfo moduleInitializationInfo)
        {
            this.View = new DateRangeControl { Module = this };

            this.RegionEventAggregator = moduleInitializationInfo.RegionEventAggregator;
            this.GlobalEventAggregator = moduleInitializationInfo.GlobalEventAggregator;

            // The arguments are cast once for each property. If they are null or of another type,
            // this line throws after View and both aggregators are already set.
            this.AppObject = ((ResourceSchedulingCustomUIParameters)moduleInitializationInfo.ModuleInitializationArgs).AppObject;
            this.CurrentUserId = ((ResourceSchedulingCustomUIParameters)moduleInitializationInfo.ModuleInitializationArgs).UserID;
        }

        public void Dispose()
        {
        }
    }
}
