// Missing type of the attribute display (implemented by 034's attribute display form), written from its callers.
namespace ZALDETIA.CommonLibrary
{
    /// <summary>An attribute display window that can hand a line back to the configurator for editing.</summary>
    public interface IAttributeDisplay
    {
        void SetLaunchConfiguratorHandler(LaunchConfigurator oLaunchDelegate);
    }
}
