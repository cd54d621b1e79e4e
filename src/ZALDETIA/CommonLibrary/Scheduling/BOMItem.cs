using System.Collections;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// One name/value line of a work order's bill of materials.
    /// </summary>
    public class BOMItem
    {
        public BOMItem()
        {
            BOMName = "";
            BOMValue = "";
            MBOM = new ArrayList();
        }

        public BOMItem(string name, string value)
        {
            BOMName = name;
            BOMValue = value;
            MBOM = new ArrayList();
        }

        public string BOMName { get; set; }
        public string BOMValue { get; set; }

        /// <summary>
        /// The manufacturing parts (MBOMItem) of this line, first one first.
        /// </summary>
        public ArrayList MBOM { get; set; }
    }
}
