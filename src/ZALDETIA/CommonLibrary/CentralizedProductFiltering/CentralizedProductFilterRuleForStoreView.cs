namespace ZALDETIA.CommonLibrary.CentralizedProductFiltering
{
    /// <summary>
    /// Simple subclass of CentralizedProductFilterRuleForAdmin that flattens out everything on
    /// a per-brand basis so it can be easily filtered on the Store Centralized Product View.
    /// </summary>
    public class CentralizedProductFilterRuleForStoreView : CentralizedProductFilterRuleForAdmin
    {
        public int BrandID { get; set; }


        public string BrandName { get; set; }
    }
}
