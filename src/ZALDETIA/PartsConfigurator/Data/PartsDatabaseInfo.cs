using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.PartsConfigurator.Data
{
    /// <summary>
    /// One parts database: its connection, its ID (0 = main), the PK vendor it belongs to, and the
    /// client and discounts its parts are shown for.
    /// </summary>
    public class PartsDatabaseInfo
    {
        public string DatabaseConnectionString { get; set; }
        public int AdditionalDatabaseID { get; set; }
        public string PKVendor { get; set; }
        public ClientInfo Client { get; private set; }
        public DiscountInfoList Discounts { get; private set; }

        /// <summary>Brands the client's groupings exclude (filled by DataAccessCommon.LoadBrandsExcludedByClientGroup).</summary>
        public List<int> BrandExclusionsForClientGrouping { get; set; }

        /// <summary>
        /// The client and discounts for this database: the vendor's own when its PK uses vendor
        /// clients and the vendor is listed, else the ones given.
        /// </summary>
        public void SetClientInfoAndDiscounts(ClientInfo Client, DiscountInfoList Discounts, bool VendorPKUsesVendorClients,
            Dictionary<string, ConfiguratorInfoByPKVendor> PKVendorConfiguratorInfoByBackendName)
        {
            ConfiguratorInfoByPKVendor oVendorInfo;
            if (VendorPKUsesVendorClients && !string.IsNullOrEmpty(PKVendor) && PKVendorConfiguratorInfoByBackendName != null
                && PKVendorConfiguratorInfoByBackendName.TryGetValue(PKVendor, out oVendorInfo))
            {
                this.Client = oVendorInfo.Client;
                this.Discounts = oVendorInfo.Discounts;
            }
            else
            {
                this.Client = Client;
                this.Discounts = Discounts;
            }
        }
    }
}
