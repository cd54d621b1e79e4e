/*
 * Builds a PreferenceResetView when the module loads. It casts the initialization args, copies
 * both event aggregators onto itself, hands the quote, preferences and tab control to the view,
 * and only then calls view.Initialize. Dispose clears the module's references.
 */
using System;
using System.Windows.Forms;
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.CustomUIFramework.Modularity;
using ZALDETIA.CustomUIFramework.Views;
using ZALDETIA.PrefsGlobalChanges.CustomUI;
using GalvaBex;
using GalvaBex.Views;

namespace GalvaBex.Modules
{
    class PreferenceResetModule : IModule, IDisposable
    {
        #region IModule Members

		public IView View { get; set; }

        public IEventAggregator RegionEventAggregator { get; set; }

        public IEventAggregator GlobalEventAggregator { get; set; }

        public void Initialize(IModuleInitializationInfo moduleInitializeationInfo)
        {
            // A direct cast, so args of any other type throw InvalidCastException before a view is
            // built.
            var preferencesChangedByCustomParameters = (PreferencesChangedByCustomParameters) moduleInitializeationInfo.ModuleInitializationArgs;
            var view = new GalvaBex.Views.PreferenceResetView();
            View = view;
            RegionEventAggregator = moduleInitializeationInfo.RegionEventAggregator;
            GlobalEventAggregator = moduleInitializeationInfo.GlobalEventAggregator;
            // Module and both aggregators are assigned before view.Initialize, so they are in
            // place when it runs.
            view.Module = this;
            view.Quote = preferencesChangedByCustomParameters.Quote;
            view.Preferences = preferencesChangedByCustomParameters.Preferences;
            view.PrefTabControl = preferencesChangedByCustomParameters.PrefTabControl;

            view.Initialize();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only clears references; nothing here disposes the view.
            if (!disposing)
                return;
            View = null;
            RegionEventAggregator = null;
            GlobalEventAggregator = null;
        }

        #endregion
    }
}
