namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// A manufacturing part behind one BOM line; MBOMID is the part's id.
    /// </summary>
    public class MBOMItem
    {
        public MBOMItem()
        {
            MBOMID = "";
        }

        public MBOMItem(string id)
        {
            MBOMID = id;
        }

        public string MBOMID { get; set; }
    }
}
