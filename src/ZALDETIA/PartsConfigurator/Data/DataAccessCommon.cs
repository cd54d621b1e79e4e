/*
 * Builds SQL text for reading the parts catalogue and runs tree and part queries against one or
 * more parts databases. The restriction builders turn security XML, brand lists and tokens into
 * fragments. Their values pass through Parameter, a process-wide registry that gives each distinct
 * int one fixed name. Any command whose text holds such fragments must go through
 * AddRestrictionParameters before it runs, as QueryTreeNodes does. Part search conditions instead
 * return their values in an Args dictionary for the caller to bind. Every node read keeps its
 * database's AdditionalDatabaseID, which the spacer folding and the lookups use to keep databases
 * apart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.PartsConfigurator.Data
{
    /// <summary>
    /// The SQL pieces and readers the parts data access shares. Restriction fragments begin with
    /// " AND " so they can be appended to any WHERE clause. The user's parts security XML names the
    /// tree nodes hidden from the user (HiddenPartTreeID elements) and the part brands the user may
    /// see (PartBrandID elements), e.g. &lt;Security&gt;&lt;HiddenPartTreeID&gt;12&lt;/HiddenPartTreeID&gt;&lt;/Security&gt;.
    /// The IDs and the token in the fragments are parameters (@RestrictionID0, @RestrictionID1, ...,
    /// one name for each distinct value); AddRestrictionParameters binds them on the command that
    /// runs the fragment.
    /// </summary>
    public static class DataAccessCommon
    {
        /// <summary>
        /// QueryTreeNodes reads each of these columns by name, Type excepted. Dropping one from
        /// this list makes that read fail at run time.
        /// </summary>
        private const string TREE_COLUMNS = "ID, Label, ParentID, ImageLocation, ImageToolTip, QuestionName, Type";

        #region Restrictions
        public static string SecurityRestrictionForTree(string SecurityXML)
        {
            List<int> lHidden = ReadSecurityIDs(SecurityXML, "HiddenPartTreeID");
            return lHidden.Count == 0 ? "" : " AND ID NOT IN (" + JoinIDs(lHidden) + ") ";
        }

        public static string SecurityRestrictionForSearch(string SecurityXML)
        {
            List<int> lHidden = ReadSecurityIDs(SecurityXML, "HiddenPartTreeID");
            // Part queries use the same hidden nodes, but a part is dropped when any of its
            // Tree2Parts links points to a hidden node, even if another link points to a visible
            // one.
            return lHidden.Count == 0 ? "" : " AND Parts.ID NOT IN (SELECT PartID FROM Tree2Parts WHERE TreeID IN (" + JoinIDs(lHidden) + ")) ";
        }

        /// <summary>
        /// The brands allowed: those of the PK when UseBrandsFromPK, else those the security names,
        /// plus any the caller adds. None named restricts to nothing only when RestrictWhenNoneListed.
        /// Returns the restriction on tree root nodes; BrandRestrictionForSearch gets the one on parts.
        /// </summary>
        public static string BrandRestriction(string SecurityXML, bool RestrictWhenNoneListed, bool UseBrandsFromPK, List<int> BrandsFromPK,
            out string BrandRestrictionForSearch, Func<List<int>> CustomAllowedBrand)
        {
            // The PK list is copied, so the custom brands added next never change the caller's
            // BrandsFromPK.
            List<int> lAllowed = UseBrandsFromPK ? new List<int>(BrandsFromPK ?? new List<int>()) : ReadSecurityIDs(SecurityXML, "PartBrandID");
            if (CustomAllowedBrand != null)
                lAllowed.AddRange(CustomAllowedBrand() ?? new List<int>());
            // Duplicates would get the same parameter name anyway; removing them keeps the IN
            // lists short.
            lAllowed = lAllowed.Distinct().ToList();
            if (lAllowed.Count == 0)
            {
                // An empty list means no restriction only when the brands come from the security
                // XML and RestrictWhenNoneListed is false. With UseBrandsFromPK, an empty list
                // always hides everything.
                if (!UseBrandsFromPK && !RestrictWhenNoneListed)
                {
                    BrandRestrictionForSearch = "";
                    return "";
                }
                // 1=0 matches no row, so both the tree and the part search come back empty.
                BrandRestrictionForSearch = " AND 1=0 ";
                return " AND 1=0 ";
            }
            BrandRestrictionForSearch = " AND Parts.BrandID IN (" + JoinIDs(lAllowed) + ") ";
            // Nodes with a non-zero ParentID always pass. Only root nodes (ParentID 0) must be the
            // TreeID of an allowed brand in the Brands table.
            return " AND (ParentID <> 0 OR ID IN (SELECT TreeID FROM Brands WHERE ID IN (" + JoinIDs(lAllowed) + "))) ";
        }

        /// <summary>The express configurator leaves out window groups.</summary>
        public static string TypeRestriction()
        {
            // The enum's int value is written straight into the text, so this fragment needs no
            // parameter binding.
            return " AND Type <> " + (int)PartTreeNodeType.WindowGroup + " ";
        }

        /// <summary>Nodes without a token, or with the one given.</summary>
        public static string TokenRestrictionForTree(int TokenID)
        {
            // The token goes through Parameter, so a command using this fragment must call
            // AddRestrictionParameters before it runs.
            return " AND (TokenID IS NULL OR TokenID = " + Parameter(TokenID) + ") ";
        }

        public static string ParentRestrictionForTree(PartTreeNode Parent)
        {
            // Unlike the restriction fragments, this has no leading AND. It covers every TreeID of
            // the node, so a parent that absorbed spacers also matches the spacers' children.
            return "ParentID IN (" + JoinIDs(NodeTreeIDs(Parent)) + ")";
        }

        public static string ParentRestrictionForParts(PartTreeNode Parent)
        {
            return "Tree2Parts.TreeID IN (" + JoinIDs(NodeTreeIDs(Parent)) + ")";
        }

        /// <summary>
        /// The conditions every part query carries: active parts, the parts-only-dealer flag, the
        /// token, the security and brand restrictions and the brands the client's groupings exclude.
        /// </summary>
        public static StringBuilder GetBasePartSearchWhereClause(bool PartsOnlyDealer, int TokenID, bool UseTokenFiltering,
            string SecurityRestrictionForSearch, string BrandRestrictionForSearch, PartsDatabaseInfo DatabaseInfo)
        {
            StringBuilder sbWhere = new StringBuilder();
            // Each condition goes on its own line. The builder is returned so the caller can
            // append further conditions.
            sbWhere.AppendLine(" AND Parts.PartStatus = 0");
            if (PartsOnlyDealer)
                sbWhere.AppendLine(" AND Parts.AvailableForPartsOnlyDealer = 1");
            // Token filtering applies only when it is enabled and TokenID is positive. Parts then
            // pass when their brand has no token or has exactly this one.
            if (UseTokenFiltering && TokenID > 0)
                sbWhere.AppendLine(" AND (Parts.BrandID IN (SELECT ID FROM Brands WHERE TokenID IS NULL OR TokenID = " + Parameter(TokenID) + "))");
            // Null fragments become empty lines, so callers may pass null when there is no
            // restriction.
            sbWhere.AppendLine(SecurityRestrictionForSearch ?? "");
            sbWhere.AppendLine(BrandRestrictionForSearch ?? "");
            // This reads the list that LoadBrandsExcludedByClientGroup fills; null or empty adds
            // nothing. DatabaseInfo itself is dereferenced, so it must not be null.
            if (DatabaseInfo.BrandExclusionsForClientGrouping != null && DatabaseInfo.BrandExclusionsForClientGrouping.Count > 0)
                sbWhere.AppendLine(" AND Parts.BrandID NOT IN (" + JoinIDs(DatabaseInfo.BrandExclusionsForClientGrouping) + ")");
            return sbWhere;
        }

        /// <summary>
        /// The conditions of a part search: every word of the number and of the description must
        /// appear, and the part must sit under one of the tree nodes given. Values go in Args.
        /// </summary>
        public static string BuildPartSearchOptionsWhereClause(PartSearchOptions Options, out Dictionary<string, object> Args)
        {
            // The names here (@PartNumber0, @Description0, @TreeID0 and so on) are made anew on
            // each call, unlike the shared restriction names. The caller binds Args on its own
            // command.
            Args = new Dictionary<string, object>();
            StringBuilder sbWhere = new StringBuilder();
            AddWordConditions(sbWhere, Args, "Parts.PartNumber", "@PartNumber", Options.PartNumber);
            AddWordConditions(sbWhere, Args, "Parts.PartExtendedDescription", "@Description", Options.Description);
            if (Options.PartTreeNodes != null && Options.PartTreeNodes.Count > 0)
            {
                List<string> lTreeIDs = new List<string>();
                // Each chosen node expands to all its tree IDs, and each ID is kept once. Example:
                // nodes with TreeIDs {5,7} and {7} give @TreeID0=5 and @TreeID1=7.
                foreach (int iTreeID in Options.PartTreeNodes.SelectMany(NodeTreeIDs).Distinct())
                {
                    string sParameter = "@TreeID" + lTreeIDs.Count;
                    Args[sParameter] = iTreeID;
                    lTreeIDs.Add(sParameter);
                }
                sbWhere.Append(" AND Parts.ID IN (SELECT PartID FROM Tree2Parts WHERE TreeID IN (" + string.Join(",", lTreeIDs) + "))");
            }
            return sbWhere.ToString();
        }

        private static void AddWordConditions(StringBuilder Where, Dictionary<string, object> Args, string Column, string Name, string Text)
        {
            if (string.IsNullOrEmpty(Text))
                return;
            int i = 0;
            // Example: the text "hinge  brass" splits on spaces, dropping the empty entry. That
            // gives "Parts.PartNumber LIKE @PartNumber0 AND Parts.PartNumber LIKE @PartNumber1"
            // with values "%hinge%" and "%brass%", so the words match anywhere and in any order.
            foreach (string sWord in Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string sParameter = Name + i++;
                Where.Append(" AND " + Column + " LIKE " + sParameter);
                // Each word passes through SQLHelper's LIKE helper before it is wrapped in %
                // wildcards.
                Args[sParameter] = "%" + SQLHelper.MakeStringLiteralSafeForSQLLikeClause(sWord) + "%";
            }
        }
        #endregion

        #region Trees
        /// <summary>
        /// The active tree nodes of each database (or only of AdditionalDatabaseID), with the
        /// restrictions asked for.
        /// </summary>
        public static List<PartTreeNode> GetFullTree(IEnumerable<PartsDatabaseInfo> Databases, string BrandRestriction, int TokenID,
            bool UseTokenFiltering, string SecurityRestrictionForTree, bool PartsOnlyDealer, bool ApplyBrandRestriction,
            bool ApplySecurityRestriction, int? AdditionalDatabaseID = null)
        {
            // The nodes of all databases go into one list, so the same ID may appear once per
            // database.
            List<PartTreeNode> lNodes = new List<PartTreeNode>();
            foreach (PartsDatabaseInfo pdi in Databases)
            {
                // A null AdditionalDatabaseID queries every database; otherwise only matching
                // databases are read.
                if (AdditionalDatabaseID != null && pdi.AdditionalDatabaseID != AdditionalDatabaseID)
                    continue;
                string sql = "SELECT " + TREE_COLUMNS + " FROM Tree WHERE Status = 0";
                if (PartsOnlyDealer)
                    sql += " AND AvailableForPartsOnlyDealer = 1";
                // The token parameter added here is bound later by QueryTreeNodes.
                if (UseTokenFiltering)
                    sql += TokenRestrictionForTree(TokenID);
                if (ApplySecurityRestriction)
                    sql += SecurityRestrictionForTree ?? "";
                if (ApplyBrandRestriction)
                    sql += BrandRestriction ?? "";
                // Nodes of the same parent come out together, sorted by type and then by label.
                sql += " ORDER BY ParentID, Type, Label";
                lNodes.AddRange(QueryTreeNodes(sql, pdi));
            }
            return lNodes;
        }

        /// <summary>
        /// Folds spacer nodes into their parents: the spacer's children move up to its parent, which
        /// then also stands for the spacer's tree row.
        /// </summary>
        public static void FlattenSpacerNodes(List<PartTreeNode> Nodes)
        {
            // ToList takes a snapshot of the spacers, so Nodes can be changed while the loop runs.
            foreach (PartTreeNode oSpacer in Nodes.Where(n => n.Type == PartTreeNodeType.Spacer).ToList())
            {
                // The parent must be a non-spacer in the same database. When none is found, for
                // example for a root spacer, the children still move up but the spacer's TreeIDs
                // are dropped.
                PartTreeNode oParent = Nodes.FirstOrDefault(n => n.ID == oSpacer.ParentID && n.Type != PartTreeNodeType.Spacer
                    && n.AdditionalDatabaseID == oSpacer.AdditionalDatabaseID);
                foreach (PartTreeNode oChild in Nodes.Where(n => n.ParentID == oSpacer.ID && n.AdditionalDatabaseID == oSpacer.AdditionalDatabaseID))
                    oChild.ParentID = oSpacer.ParentID;
                if (oParent != null)
                    oParent.TreeIDs.AddRange(oSpacer.TreeIDs);
                Nodes.Remove(oSpacer);
            }
        }

        public static List<PartTreeNode> QueryTreeNodes(string SQL, PartsDatabaseInfo DatabaseInfo)
        {
            List<PartTreeNode> lNodes = new List<PartTreeNode>();
            using (SqlConnection oConn = new SqlConnection(DatabaseInfo.DatabaseConnectionString))
            using (SqlCommand oCmd = new SqlCommand(SQL, oConn))
            {
                // Binding happens before the command runs because the text may name @RestrictionID
                // parameters.
                AddRestrictionParameters(oCmd);
                oConn.Open();
                using (SqlDataReader oReader = oCmd.ExecuteReader())
                {
                    while (oReader.Read())
                    {
                        PartTreeNode oNode = new PartTreeNode(DatabaseInfo.AdditionalDatabaseID);
                        oNode.ID = Convert.ToInt32(oReader["ID"]);
                        // Each node starts with its own ID as its only tree ID; FlattenSpacerNodes
                        // may add more later.
                        oNode.TreeIDs.Add(oNode.ID);
                        oNode.ParentID = Convert.ToInt32(oReader["ParentID"]);
                        oNode.Label = Convert.ToString(oReader["Label"]);
                        oNode.ImageLocation = oReader["ImageLocation"] as string;
                        oNode.ImageToolTip = oReader["ImageToolTip"] as string;
                        oNode.QuestionName = oReader["QuestionName"] as string;
                        // Type is read only when the column exists and is not null; otherwise the
                        // node keeps its default type.
                        if (HasColumn(oReader, "Type") && oReader["Type"] != DBNull.Value)
                            oNode.Type = (PartTreeNodeType)Convert.ToInt32(oReader["Type"]);
                        lNodes.Add(oNode);
                    }
                }
            }
            return lNodes;
        }

        /// <summary>Part rows (ID, PartNumber, PartExtendedDescription, ObsoleteDate, Stock) as tree nodes.</summary>
        public static List<PartTreeNode> ReadPartNodes(SqlDataReader Reader, int AdditionalDatabaseID)
        {
            List<PartTreeNode> lNodes = new List<PartTreeNode>();
            // The reader is read to its end but is not closed here. A null Stock leaves the
            // default, and only a Stock of 1 counts as true.
            while (Reader.Read())
            {
                PartTreeNode oNode = new PartTreeNode(AdditionalDatabaseID);
                oNode.PartID = Convert.ToInt32(Reader["ID"]);
                oNode.PartNumber = Convert.ToString(Reader["PartNumber"]);
                oNode.Label = Convert.ToString(Reader["PartExtendedDescription"]);
                if (Reader["ObsoleteDate"] != DBNull.Value)
                    oNode.ObsoleteDate = Convert.ToDateTime(Reader["ObsoleteDate"]);
                if (Reader["Stock"] != DBNull.Value)
                    oNode.Stock = Convert.ToInt32(Reader["Stock"]) == 1;
                lNodes.Add(oNode);
            }
            return lNodes;
        }

        /// <summary>Sets the part's parent nodes, root first, from its tree position.</summary>
        public static void BuildPartParentTreeNodes(Part oPart, List<ListTreeParent> Position, List<PartTreeNode> Nodes)
        {
            // The list is always replaced, so a null Position leaves the part with an empty list,
            // not a null one.
            oPart.ParentTreeNodes = new List<PartTreeNode>();
            if (Position == null)
                return;
            foreach (ListTreeParent oParent in Position)
            {
                // Matching on TreeIDs means a position on a folded spacer resolves to the parent
                // that absorbed it. The Contains check keeps that parent from being listed twice.
                PartTreeNode oNode = Nodes.FirstOrDefault(n => n.TreeIDs.Contains(oParent.TreeID));
                if (oNode != null && !oPart.ParentTreeNodes.Contains(oNode))
                    oPart.ParentTreeNodes.Add(oNode);
            }
        }

        /// <summary>
        /// The four wrappers differ only in the table whose TreeID links the record to its part
        /// tree node.
        /// </summary>
        public static List<int> GetStyleWindowTreeIDs(int ID, SqlCommand Command)
        {
            return GetWindowTreeIDs("StylesShapes", ID, Command);
        }

        public static List<int> GetProductWindowTreeIDs(int ID, SqlCommand Command)
        {
            return GetWindowTreeIDs("Products", ID, Command);
        }

        public static List<int> GetCatalogWindowTreeIDs(int ID, SqlCommand Command)
        {
            return GetWindowTreeIDs("Catalogs", ID, Command);
        }

        public static List<int> GetBrandWindowTreeIDs(int ID, SqlCommand Command)
        {
            return GetWindowTreeIDs("Brands", ID, Command);
        }

        /// <summary>The window tree nodes mapped to the part tree node of a brand, catalog, product or style/shape.</summary>
        private static List<int> GetWindowTreeIDs(string Table, int ID, SqlCommand Command)
        {
            // The caller's command is reused, so its earlier text and parameters are replaced. Its
            // connection must already be open.
            Command.Parameters.Clear();
            // Table is joined into the text; only the four fixed names above are passed in.
            Command.CommandText = "SELECT WindowTreeID FROM WindowTreeToPartTree WHERE PartTreeID IN (SELECT TreeID FROM " + Table + " WHERE ID = @ID)";
            Command.Parameters.AddWithValue("@ID", ID);
            List<int> lIDs = new List<int>();
            // The reader is disposed before returning so the shared command can run again. A
            // record mapped to several window nodes yields several IDs.
            using (SqlDataReader oReader = Command.ExecuteReader())
            {
                while (oReader.Read())
                    lIDs.Add(Convert.ToInt32(oReader["WindowTreeID"]));
            }
            return lIDs;
        }
        #endregion

        #region Parts, clients
        /// <summary>One row of an extended search as a part; Stock 1 marks a client's stock part.</summary>
        public static Part LoadPartSearchData(SqlDataReader Reader, int AdditionalDatabaseID)
        {
            Part oPart = new Part(AdditionalDatabaseID);
            oPart.PartID = Convert.ToInt32(Reader["ID"]);
            oPart.PartNumber = Convert.ToString(Reader["PartNumber"]);
            // Only the description is turned into "" when null. The brand, catalog, product and
            // style names may stay null.
            oPart.Description = Reader["PartExtendedDescription"] as string ?? "";
            oPart.Brand = Reader["BrandName"] as string;
            oPart.Catalog = Reader["CatalogName"] as string;
            oPart.Product = Reader["ProductName"] as string;
            oPart.StyleShape = Reader["StyleShapeName"] as string;
            if (Reader["AvailableDate"] != DBNull.Value)
                oPart.AvailableDate = Convert.ToDateTime(Reader["AvailableDate"]);
            if (Reader["EndMfgDate"] != DBNull.Value)
                oPart.EndManufactureDate = Convert.ToDateTime(Reader["EndMfgDate"]);
            if (Reader["ObsoleteDate"] != DBNull.Value)
                oPart.ObsoleteDate = Convert.ToDateTime(Reader["ObsoleteDate"]);
            // Stock is read with no null check, so the query must return a value; Convert.ToInt32
            // of DBNull throws.
            oPart.PartType = Convert.ToInt32(Reader["Stock"]) == 1 ? PartType.StockPart : PartType.NonStockPart;
            return oPart;
        }

        /// <summary>Fills the brands the database's client groupings exclude (none without a client).</summary>
        public static void LoadBrandsExcludedByClientGroup(PartsDatabaseInfo DatabaseInfo)
        {
            // A fresh list is set first, so a database without a client ends up with an empty
            // exclusion list rather than an earlier one.
            DatabaseInfo.BrandExclusionsForClientGrouping = new List<int>();
            // A Guid.Empty client ID counts as no client.
            if (DatabaseInfo.Client == null || DatabaseInfo.Client.ClientID == Guid.Empty)
                return;
            using (SqlConnection oConn = new SqlConnection(DatabaseInfo.DatabaseConnectionString))
            using (SqlCommand oCmd = new SqlCommand("SELECT BrandID FROM BrandExclusionsForClientGrouping WHERE ClientID = @ClientID", oConn))
            {
                oCmd.Parameters.AddWithValue("@ClientID", DatabaseInfo.Client.ClientID);
                oConn.Open();
                using (SqlDataReader oReader = oCmd.ExecuteReader())
                {
                    while (oReader.Read())
                        DatabaseInfo.BrandExclusionsForClientGrouping.Add(Convert.ToInt32(oReader["BrandID"]));
                }
            }
        }

        public static DiscountInfoList GetDiscounts(int AdditionalDatabaseID, IEnumerable<PartsDatabaseInfo> Databases)
        {
            // The first database with that ID is used. The result is null when there is none, or
            // when its Discounts are not set.
            PartsDatabaseInfo pdi = Databases.FirstOrDefault(d => d.AdditionalDatabaseID == AdditionalDatabaseID);
            return pdi == null ? null : pdi.Discounts;
        }

        public static ClientInfo GetClient(int AdditionalDatabaseID, IEnumerable<PartsDatabaseInfo> Databases)
        {
            PartsDatabaseInfo pdi = Databases.FirstOrDefault(d => d.AdditionalDatabaseID == AdditionalDatabaseID);
            return pdi == null ? null : pdi.Client;
        }
        #endregion

        #region Helpers
        private static List<int> ReadSecurityIDs(string SecurityXML, string Element)
        {
            List<int> lIDs = new List<int>();
            // Null, empty and unparsable XML all give an empty list. The tree and search
            // restrictions then add nothing, and the brand restriction takes its none-listed path.
            if (string.IsNullOrEmpty(SecurityXML))
                return lIDs;
            XmlDocument oDoc = new XmlDocument();
            // With no resolver, external references in the XML are not fetched.
            oDoc.XmlResolver = null;
            try
            {
                oDoc.LoadXml(SecurityXML);
            }
            catch (XmlException)
            {
                return lIDs;
            }
            int iID;
            // Elements are found at any depth. Example: " 12 " yields 12, while non-numeric text
            // such as "x" is skipped.
            foreach (XmlNode oNode in oDoc.GetElementsByTagName(Element))
            {
                if (int.TryParse(oNode.InnerText.Trim(), out iID))
                    lIDs.Add(iID);
            }
            return lIDs;
        }

        private static List<int> NodeTreeIDs(PartTreeNode Node)
        {
            // A node with no tree IDs falls back to its own ID, so the IN lists built from it are
            // never empty.
            return Node.TreeIDs.Count > 0 ? Node.TreeIDs : new List<int> { Node.ID };
        }

        private static string JoinIDs(IEnumerable<int> IDs)
        {
            return string.Join(",", IDs.Select(Parameter).ToArray());
        }

        private static readonly List<int> s_RestrictionValues = new List<int>();
        private static readonly Dictionary<int, string> s_RestrictionNames = new Dictionary<int, string>();
        private static readonly Regex s_RestrictionName = new Regex(@"@RestrictionID(\d+)\b");

        /// <summary>The parameter name that stands for the value in the fragments.</summary>
        private static string Parameter(int Value)
        {
            // This lock is shared with AddRestrictionParameters, so no two values get the same
            // index. Example: 7 becomes @RestrictionID0, then 3 becomes @RestrictionID1, and 7
            // again returns @RestrictionID0.
            lock (s_RestrictionValues)
            {
                string sName;
                if (!s_RestrictionNames.TryGetValue(Value, out sName))
                {
                    sName = "@RestrictionID" + s_RestrictionValues.Count;
                    s_RestrictionValues.Add(Value);
                    s_RestrictionNames.Add(Value, sName);
                }
                return sName;
            }
        }

        /// <summary>Binds the values of the restriction parameters that the command's text names.</summary>
        public static void AddRestrictionParameters(SqlCommand Command)
        {
            lock (s_RestrictionValues)
            {
                foreach (Match oMatch in s_RestrictionName.Matches(Command.CommandText))
                {
                    // A name that appears several times, or that the caller already bound, is
                    // added only once, and existing values are left alone.
                    if (!Command.Parameters.Contains(oMatch.Value))
                        Command.Parameters.AddWithValue(oMatch.Value, s_RestrictionValues[int.Parse(oMatch.Groups[1].Value)]);
                }
            }
        }

        private static bool HasColumn(IDataRecord Record, string Name)
        {
            for (int i = 0; i < Record.FieldCount; i++)
            {
                // The lookup ignores case, so tree tables without a Type column still read.
                if (string.Equals(Record.GetName(i), Name, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
        #endregion
    }
}
