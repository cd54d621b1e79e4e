/*
 * Reads a work order's BOM XML and copies selected window-group values into string properties:
 * window set category, jamb extension sizes, jamb depth and overall opening and unit sizes.
 * FillWindowGroupData parses the XML, walks the children of CommonBOMGroups and switches on each
 * group's name. Most groups hand their BomItems node to GetBomValue, which returns the value of
 * the first item with a matching name. Item names and values are both read through
 * DorvoRa.GetAttrValue with index 0.
 */
using ZALDETIA.CommonLibrary.BPCore;
using ZALDETIA.CommonLibrary.Scheduling;
using System.Xml;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.IntegratedScheduler
{
    public class WindowGroupData
    {
        /// <summary>
        /// All seven fields keep the text exactly as read from the XML, with no parsing into
        /// numbers or units.
        /// </summary>
        private string m_sOSMWidth;
        private string m_sOSMHeight;
        private string m_sCategory;
        private string m_sWindowStyle;
        private string m_sJambDepth;
        private string m_sOverallRoughOpening;
        private string m_sOverallUnitSize;

        /// <summary>
        /// Starting every field as an empty string means a group absent from the XML reads back as
        /// "" rather than null.
        /// </summary>
        public WindowGroupData()
        {
            m_sOSMWidth = ""; ;
            m_sOSMHeight = "";
            m_sCategory = "";
            m_sWindowStyle = "";
            m_sJambDepth = "";
            m_sOverallRoughOpening = "";
            m_sOverallUnitSize = "";
        }

        public string OSMWidth
        {
            get { return m_sOSMWidth; }
            set { m_sOSMWidth = value; }
        }
        public string OSMHeight
        {
            get { return m_sOSMHeight; }
            set { m_sOSMHeight = value; }
        }
        public string Category
        {
            get { return m_sCategory; }
            set { m_sCategory = value; }
        }
        public string WindowStyle
        {
            get { return m_sWindowStyle; }
            set { m_sWindowStyle = value; }
        }
        public string JambDepth
        {
            get { return m_sJambDepth; }
            set { m_sJambDepth = value; }
        }
        public string OverallRoughOpeningSize
        {
            get { return m_sOverallRoughOpening; }
            set { m_sOverallRoughOpening = value; }
        }
        public string OverallUnitSize
        {
            get { return m_sOverallUnitSize; }
            set { m_sOverallUnitSize = value; }
        }

        /// <summary>
        /// Populate WindowGroupData object
        /// </summary>
        /// <param name="oWO"></param>
        public void FillWindowGroupData(WorkOrder oWO)
        {
            // An empty BOM string skips parsing entirely and leaves every property as it was,
            // while malformed XML makes LoadXml throw an XmlException.
            if (oWO.BOMXml.Length > 0)
            {
                XmlDocument xDoc = new XmlDocument();

                xDoc.LoadXml(oWO.BOMXml);
                XmlNode root = xDoc.DocumentElement;
                // A plain name in SelectSingleNode matches only a direct child element of the
                // root, so a CommonBOMGroups node nested deeper is not found and nothing is
                // filled.
                XmlNode wrkrts = root.SelectSingleNode("CommonBOMGroups");

                if (wrkrts != null)
                {
                    foreach (XmlNode wrkrt in wrkrts.ChildNodes)
                    {
                        XmlNode wrkrt_name = wrkrt.SelectSingleNode("Name");
                        XmlNode wrkrt_bomItems = wrkrt.SelectSingleNode("BomItems");
                        // A group missing either its Name or its BomItems child is skipped without
                        // error.
                        if (wrkrt_name != null && wrkrt_bomItems != null)
                        {
                            string WrkrtName = DorvoRa.GetAttrValue(wrkrt_name, 0);
                            // Group names are compared exactly and case-sensitively, and unknown
                            // names change nothing. A repeated group overwrites the values from
                            // the earlier one.
                            switch (WrkrtName)
                            {
                                case "WindowSet":
                                    {
                                        // Category is cleared for each WindowSet group, so the
                                        // last such group decides the result.
                                        Category = "";
                                        foreach (XmlNode bomItem in wrkrt_bomItems.ChildNodes)
                                        {
                                            XmlNode bomItem_name = bomItem.SelectSingleNode("Name");
                                            XmlNode bomItem_value = bomItem.SelectSingleNode("Value");
                                            if (bomItem_name != null && bomItem_value != null)
                                            {
                                                string bomItemName = DorvoRa.GetAttrValue(bomItem_name, 0);
                                                if (bomItemName == "Windowset Name")
                                                {
                                                    if (Category.Length == 0)
                                                        Category = DorvoRa.GetAttrValue(bomItem_value, 0);
                                                    else
                                                        Category = Category + ", " + DorvoRa.GetAttrValue(bomItem_value, 0);
                                                    // This break ends the item loop at the first
                                                    // "Windowset Name" item. For items A then B,
                                                    // Category becomes "A".
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                    }
                                case "Jamb Extension":
                                    {
                                        // Width comes from the head extension and height from the
                                        // right-side extension. The two item names differ in
                                        // spacing and must match exactly. A missing item sets the
                                        // property to "", replacing any earlier value.
                                        OSMWidth = GetBomValue(wrkrt_bomItems, "Jamb Extension Head 1"); ;
                                        OSMHeight = GetBomValue(wrkrt_bomItems, "JambExtension Right Side 1");
                                        break;
                                    }
                                case "Jamb":
                                    {
                                        JambDepth = GetBomValue(wrkrt_bomItems, "Jamb Depth");
                                        break;
                                    }
                                case "Overall Dimensions":
                                    {
                                        // Both sizes come from the same Overall Dimensions group,
                                        // and each is looked up separately.
                                        OverallRoughOpeningSize = GetBomValue(wrkrt_bomItems, "Overall Rough Opening");
                                        OverallUnitSize = GetBomValue(wrkrt_bomItems, "Overall Unit Size");
                                        break;
                                    }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value found for given bomname in a worker routine node
        /// </summary>
        /// <param name="bomItems"></param>
        /// <param name="bomName"></param>
        /// <returns></returns>
        private string GetBomValue(XmlNode bomItems, string bomName)
        {
            // "" is returned when bomItems has no children or no item name matches. Otherwise the
            // break keeps the first match, so a later item with the same name is ignored.
            string result = "";
            foreach (XmlNode bomItem in bomItems.ChildNodes)
            {
                XmlNode bomItem_name = bomItem.SelectSingleNode("Name");
                XmlNode bomItem_value = bomItem.SelectSingleNode("Value");
                if (bomItem_name != null && bomItem_value != null)
                {
                    string bom_name = DorvoRa.GetAttrValue(bomItem_name, 0);
                    if ( bomName == bom_name)
                    {
                        result = DorvoRa.GetAttrValue(bomItem_value, 0);
                        break;
                    }
                }
            }

            return result;
        }
    }
}
