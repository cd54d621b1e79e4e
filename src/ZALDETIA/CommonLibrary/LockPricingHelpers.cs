/*
 * Reports whether pricing should be updated for a configurator type: true for the seven types
 * listed, false for every other value.
 */
namespace ZALDETIA.CommonLibrary
{
    public static class LockPricingHelpers
    {
        public static bool UpdatePricingFor(ConfiguratorTypes type)
        {
            bool updatePricing = false;

            // Any ConfiguratorTypes value not named here falls through and returns false.
            if (type == ConfiguratorTypes.Standard
                || type == ConfiguratorTypes.ChildStandard
                || type == ConfiguratorTypes.MultiStandard
                || type == ConfiguratorTypes.Bom
                || type == ConfiguratorTypes.ChildBom
                || type == ConfiguratorTypes.ChildNull
                || type == ConfiguratorTypes.Accessory)
            {
                updatePricing = true;
            }

            return updatePricing;
        }
    }
}
