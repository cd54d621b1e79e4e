using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace ZALDETIA.CommonLibrary.ProductGroups
{
    /// <summary>
    /// Reads and writes the product groups attached to an object ("ProductGroups" element) and
    /// decides whether the object is visible on a date for a client.
    /// </summary>
    public class clsProductGroupsHelper
    {
        public clsProductGroupsHelper(DateTime compareDate)
        {
            CompareDate = compareDate;
        }

        /// <summary>
        /// The date visibility is checked against.
        /// </summary>
        public DateTime CompareDate { get; private set; }

        /// <summary>
        /// An object is visible when product group dates are not in use, when it has no product
        /// groups, or when any of its groups is for the client and effective on the date. The
        /// business segment does not restrict product groups.
        /// </summary>
        public static bool AmIVisible(bool useProductGroupDates, List<clsProductGroup> productGroups, DateTime date, Guid clientID, string businessSegmentCode)
        {
            if (!useProductGroupDates || productGroups == null || productGroups.Count == 0)
                return true;

            foreach (clsProductGroup group in productGroups)
            {
                if (group.IsForClient(clientID) && group.IsEffectiveOn(date))
                    return true;
            }
            return false;
        }

        public void WriteProductGroupXML(XmlWriter w, List<clsProductGroup> productGroups)
        {
            w.WriteStartElement("ProductGroups");
            foreach (clsProductGroup group in productGroups)
            {
                w.WriteStartElement("ProductGroup");
                w.WriteElementString("ID", group.ID.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("Name", group.Name);
                if (group.StartDate.HasValue)
                    w.WriteElementString("StartDate", group.StartDate.Value.ToString("s", CultureInfo.InvariantCulture));
                if (group.EndDate.HasValue)
                    w.WriteElementString("EndDate", group.EndDate.Value.ToString("s", CultureInfo.InvariantCulture));
                if (group.ClientIDs.Count > 0)
                {
                    w.WriteStartElement("ClientIDs");
                    foreach (Guid clientID in group.ClientIDs)
                        w.WriteElementString("ID", clientID.ToString());
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Reads the groups under a "ProductGroups" element. With a filter client, groups that
        /// are for other clients only are left out.
        /// </summary>
        public static List<clsProductGroup> ReadProductGroupXML(XmlNode productGroupsNode, Guid filterClientID)
        {
            List<clsProductGroup> groups = new List<clsProductGroup>();
            foreach (XmlNode groupNode in productGroupsNode.ChildNodes)
            {
                if (groupNode.NodeType != XmlNodeType.Element || groupNode.Name != "ProductGroup")
                    continue;

                clsProductGroup group = new clsProductGroup();
                foreach (XmlNode n in groupNode.ChildNodes)
                {
                    switch (n.Name)
                    {
                        case "ID": group.ID = int.Parse(n.InnerText, CultureInfo.InvariantCulture); break;
                        case "Name": group.Name = n.InnerText; break;
                        case "StartDate": group.StartDate = DateTime.Parse(n.InnerText, CultureInfo.InvariantCulture); break;
                        case "EndDate": group.EndDate = DateTime.Parse(n.InnerText, CultureInfo.InvariantCulture); break;
                        case "ClientIDs":
                            foreach (XmlNode idNode in n.ChildNodes)
                                group.ClientIDs.Add(new Guid(idNode.InnerText));
                            break;
                    }
                }

                if (filterClientID == Guid.Empty || group.IsForClient(filterClientID))
                    groups.Add(group);
            }
            return groups;
        }
    
        /// <summary>
        /// How the product groups treat an object: NONE when no group is linked to its key, else
        /// Include when a linked group is for the client and effective on CompareDate, Exclude when
        /// none is.
        /// </summary>
        public FilteringTypes GetObjectFilterType(System.Collections.Hashtable productGroups, ProductGroupKey key, Guid clientID, string businessSegmentCode, object productObject = null)
        {
            if (productGroups == null || key == null || !productGroups.ContainsKey(key))
                return FilteringTypes.NONE;
            List<clsProductGroup> groups = productGroups[key] as List<clsProductGroup>;
            return AmIVisible(true, groups, CompareDate, clientID, businessSegmentCode) ? FilteringTypes.Include : FilteringTypes.Exclude;
        }

        /// <summary>
        /// Reads the product groups and their links (ProductGroups, ProductGroupLinks): a table from
        /// each linked object's key to its groups; fills the groups by name and the set of link
        /// kinds in use. Groups with dates are read with them when the table has the columns.
        /// </summary>
        public System.Collections.Hashtable GetAllProductGroups(System.Data.IDbConnection connection, Guid clientID, bool loadDates,
            ref IDictionary<string, clsProductGroup> productGroupsByName, ref LinkedObjectsForProductGroupsFlags usedLinkTypes,
            bool includeLinks, object schemaVersion)
        {
            System.Collections.Hashtable result = new System.Collections.Hashtable();
            productGroupsByName = new Dictionary<string, clsProductGroup>();
            usedLinkTypes = LinkedObjectsForProductGroupsFlags.None;
            Dictionary<int, clsProductGroup> byID = new Dictionary<int, clsProductGroup>();
            using (System.Data.IDbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM ProductGroups";
                using (System.Data.IDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        clsProductGroup group = new clsProductGroup();
                        group.ID = Convert.ToInt32(r["ID"]);
                        group.Name = Convert.ToString(r["Name"]);
                        if (loadDates)
                        {
                            group.StartDate = ReadDate(r, "StartDate");
                            group.EndDate = ReadDate(r, "EndDate");
                        }
                        byID[group.ID] = group;
                        productGroupsByName[group.Name] = group;
                    }
                }
            }
            if (!includeLinks)
                return result;
            using (System.Data.IDbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = "SELECT ProductGroupID, LinkType, ObjectIDInt FROM ProductGroupLinks";
                using (System.Data.IDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        clsProductGroup group;
                        if (!byID.TryGetValue(Convert.ToInt32(r[0]), out group))
                            continue;
                        LinkedObjectsForProductGroups linkType = (LinkedObjectsForProductGroups)Convert.ToInt32(r[1]);
                        ProductGroupKey key = new ProductGroupKey();
                        key.SetData(linkType, null, null, r.IsDBNull(2) ? (int?)null : Convert.ToInt32(r[2]), null);
                        List<clsProductGroup> groups = result[key] as List<clsProductGroup>;
                        if (groups == null)
                        {
                            groups = new List<clsProductGroup>();
                            result[key] = groups;
                        }
                        groups.Add(group);
                        usedLinkTypes |= LinkedObjectsForProductGroupStatic.ConvertToFlags(linkType);
                    }
                }
            }
            return result;
        }

        private static DateTime? ReadDate(System.Data.IDataRecord r, string column)
        {
            for (int i = 0; i < r.FieldCount; i++)
            {
                if (string.Equals(r.GetName(i), column, StringComparison.OrdinalIgnoreCase))
                    return r.IsDBNull(i) ? (DateTime?)null : Convert.ToDateTime(r.GetValue(i), CultureInfo.InvariantCulture);
            }
            return null;
        }
    }
}
