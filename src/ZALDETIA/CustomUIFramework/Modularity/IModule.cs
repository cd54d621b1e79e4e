using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.CustomUIFramework.Views;

namespace ZALDETIA.CustomUIFramework.Modularity
{
    /// <summary>A customer module loaded into a region: builds its view in Initialize.</summary>
    public interface IModule
    {
        IView View { get; set; }

        IEventAggregator RegionEventAggregator { get; set; }

        IEventAggregator GlobalEventAggregator { get; set; }

        void Initialize(IModuleInitializationInfo moduleInitializationInfo);
    }
}
