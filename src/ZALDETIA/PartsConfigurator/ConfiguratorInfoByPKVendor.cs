using ZALDETIA.CommonLibrary;

namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// A PK vendor's own client record and discounts, used for its parts database when the vendor's
    /// PK uses vendor clients.
    /// </summary>
    public class ConfiguratorInfoByPKVendor
    {
        public ClientInfo Client { get; set; }
        public DiscountInfoList Discounts { get; set; }
    }
}
