using System;
using System.Collections;
using System.Xml;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// One line item of a quote as the scheduler sees it: dates, statuses, ship-to address, the
    /// parts it waits on and its bill of materials (BOMXml, read as name/value lines through BOM).
    /// </summary>
    public class WorkOrder
    {
        private string m_sBOMXml = "";
        private ArrayList m_alBOM;

        public WorkOrder()
        {
            QuoteNumber = "";
            QuoteHeader = "";
            Category = "";
            TrackID = "";
            Room = "";
            Description = "";
            LineNumber = "";
            ItemNumber = "";
            RoutingsXml = "";
            ShippingName = "";
            ShippingAddress1 = "";
            ShippingAddress2 = "";
            ShippingAddress3 = "";
            ShippingCity = "";
            ShippingState = "";
            ShippingZone = "";
            ShippingZip = "";
            ShippingPhone = "";
            ShippingFax = "";
            PurchaseItems = new PurchaseItemList();
        }

        public Guid QuoteID { get; set; }
        public Guid LineItemMasterID { get; set; }
        public Guid LineItemID { get; set; }
        public int ProcurementLeadtime { get; set; }
        public int ManufacturerLeadtime { get; set; }
        public string QuoteNumber { get; set; }
        public string QuoteHeader { get; set; }
        public string Category { get; set; }
        public DateTime ShipDate { get; set; }
        public string TrackID { get; set; }
        public DateTime RequestDate { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime OrderByDate { get; set; }
        public string Room { get; set; }
        public DateTime StartByDate { get; set; }
        public PurchasedStatus CurrentPurchaseStatus { get; set; }
        public ScheduledStatus CurrentScheduledStatus { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public string LineNumber { get; set; }
        public string ItemNumber { get; set; }
        public string RoutingsXml { get; set; }
        public PurchaseItemList PurchaseItems { get; set; }

        public string ShippingName { get; set; }
        public string ShippingAddress1 { get; set; }
        public string ShippingAddress2 { get; set; }
        public string ShippingAddress3 { get; set; }
        public string ShippingCity { get; set; }
        public string ShippingState { get; set; }
        public string ShippingZone { get; set; }
        public string ShippingZip { get; set; }
        public string ShippingPhone { get; set; }
        public string ShippingFax { get; set; }

        /// <summary>
        /// The bill of materials document; setting it drops the lines read from the previous one.
        /// </summary>
        public string BOMXml
        {
            get { return m_sBOMXml; }
            set
            {
                m_sBOMXml = value ?? "";
                m_alBOM = null;
            }
        }

        /// <summary>
        /// The BOM's lines (BOMItem) in document order: every element under a BomItems element that
        /// has a Name and a Value child, each giving its text in its first attribute; the children of
        /// a line's MBOM element become its MBOMItem list. Empty when
        /// BOMXml is empty.
        /// </summary>
        public ArrayList BOM
        {
            get
            {
                if (m_alBOM == null)
                {
                    m_alBOM = new ArrayList();
                    if (m_sBOMXml.Length > 0)
                    {
                        XmlDocument oDoc = new XmlDocument();
                        oDoc.XmlResolver = null;
                        oDoc.LoadXml(m_sBOMXml);
                        foreach (XmlNode oItem in oDoc.SelectNodes("//BomItems/*[Name and Value]"))
                        {
                            XmlNode oName = oItem.SelectSingleNode("Name");
                            XmlNode oValue = oItem.SelectSingleNode("Value");
                            if (oName.Attributes.Count == 0 || oValue.Attributes.Count == 0)
                                continue;
                            BOMItem oBOMItem = new BOMItem(oName.Attributes[0].Value, oValue.Attributes[0].Value);
                            // each child of the line's MBOM element names one manufacturing part in its first attribute
                            foreach (XmlNode oPart in oItem.SelectNodes("MBOM/*"))
                            {
                                if (oPart.Attributes != null && oPart.Attributes.Count > 0)
                                    oBOMItem.MBOM.Add(new MBOMItem(oPart.Attributes[0].Value));
                            }
                            m_alBOM.Add(oBOMItem);
                        }
                    }
                }
                return m_alBOM;
            }
        }
    }
}
