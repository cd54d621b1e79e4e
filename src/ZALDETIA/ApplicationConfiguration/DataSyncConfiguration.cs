// Missing type of the server data layer (part 048), written from its callers.
namespace ZALDETIA.ApplicationConfiguration
{
    /// <summary>
    /// Which kinds of data the server passes on to the ERP system (through the web-API message queue).
    /// </summary>
    public class DataSyncConfiguration
    {
        public bool SyncClientDataToERP { get; set; }
        public bool SyncQuoteHeaderFieldDataToERP { get; set; }
        public bool SyncUserMasterDataToERP { get; set; }
        public bool SyncDiscountsAndChargesDataToERP { get; set; }
    }
}
