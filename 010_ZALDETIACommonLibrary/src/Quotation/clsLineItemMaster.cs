using System;
using System.Collections;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A numbered group of line items on a quote. Enumerating a master walks its line items.
    /// </summary>
    public class clsLineItemMaster : IEnumerable
    {
        public clsLineItemMaster()
        {
            LineItemMasterID = Guid.NewGuid();
            LineItems = new LineItemList();
        }

        /// <summary>
        /// A master with the given number.
        /// </summary>
        public clsLineItemMaster(int Number) : this()
        {
            this.Number = Number;
        }

        public int Number { get; set; }
        public string UnitConfiguration { get; set; }
        public string Description { get; set; }
        public string LineItemMasterName { get; set; }
        public float Quantity { get; set; }
        public Guid ConfiguratorID { get; set; }
        public Guid ConfiguratorVersion { get; set; }
        public int ProductKnowledgeVer { get; set; }
        /// <summary>The room the master's units go to (customer add-ons read it for invoices).</summary>
        public string Room { get; set; }

        public void AddLineItem(clsLineItem oLineItem)
        {
            LineItems.Add(oLineItem);
        }

        public Guid LineItemMasterID { get; set; }

        /// <summary>
        /// The master's number as shown to the user.
        /// </summary>
        public int NumberForDisplay { get; set; }

        public LineItemList LineItems { get; set; }

        public IEnumerator GetEnumerator()
        {
            return LineItems.GetEnumerator();
        }

        #region Used by the server data layer (part 048)
        public string UnitConfigurationHashCode { get; set; }
        public int UnitConfigurationHashCheckDigit { get; set; }

        /// <summary>Whether the unit configuration is held in memory.</summary>
        public bool IsUnitConfigurationLoaded
        {
            get { return !string.IsNullOrEmpty(UnitConfiguration); }
        }

        /// <summary>The unit configuration as stored: zipped.</summary>
        public byte[] UnitConfigurationNative
        {
            get { return UnitConfiguration == null ? null : Zip.ZipData(UnitConfiguration); }
        }

        /// <summary>How many of the master's lines come from the given kind of configurator.</summary>
        public int ConfiguratorTypeCount(ConfiguratorTypes ConfiguratorType)
        {
            int count = 0;
            foreach (clsLineItem oLineItem in LineItems)
            {
                if (oLineItem.ConfiguratorType == ConfiguratorType)
                    count++;
            }
            return count;
        }

        /// <summary>The master's configurator when one of its lines comes from that kind of configurator, else Guid.Empty.</summary>
        public Guid GetConfiguratorID(ConfiguratorTypes ConfiguratorType)
        {
            return ConfiguratorTypeCount(ConfiguratorType) > 0 ? ConfiguratorID : Guid.Empty;
        }
        #endregion
    }
}
