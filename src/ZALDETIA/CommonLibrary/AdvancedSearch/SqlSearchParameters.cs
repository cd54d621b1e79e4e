using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary.AdvancedSearch
{
  /// <summary>
  /// SQLSearchParameters
  /// </summary>
  public class SqlSearchParameters : AWTSBinarySerialization
  {
    /// <summary>
    /// SQL Search Parameters
    /// </summary>
    public SqlSearchParameters()
    {
      SqlParameters = new SqlParameterInfoList();
      WhereClauses = new List<string>();
      OrderByClause = String.Empty;
    }
    /// <summary>
    /// Search within viewable rights
    /// </summary>
    public bool SearchWithinViewableRights { get; set; }
    /// <summary>
    /// Where Clauses
    /// </summary>
    public List<string> WhereClauses { get; set; }
    /// <summary>
    /// Order by Clauses
    /// </summary>
    public string OrderByClause { get; set; }
    /// <summary>
    /// Allow Parallelism
    /// </summary>
    public bool AllowParallelism { get; set; }
    /// <summary>
    /// Required Joins
    /// </summary>
    public RequiredJoins RequiredJoins { get; set; }
    /// <summary>
    /// Max number of results
    /// </summary>
    public int MaxNumberOfResults { get; set; }
    /// <summary>
    /// UserID
    /// </summary>
    public Guid UserID { get; set; }
    /// <summary>
    /// Search Archive
    /// </summary>
    public bool SearchArchive { get; set; }
    /// <summary>
    /// Collection of SqlParameter objects
    /// </summary>
    public SqlParameterInfoList SqlParameters { get; set; }
    /// <summary>
    /// Import All Quotes
    /// </summary>
    public bool ImportAllQuotes { get; set; }
    /// <summary>
    /// Show aggregate quote statuses
    /// </summary>
    public bool ShowAggregateQuoteStatuses { get; set; }
    /// <summary>
    /// Show Workflow Quotes As Ordered
    /// </summary>
    public bool ShowWorkflowQuotesAsOrdered { get; set; }
    /// <summary>
    /// Get Serialization
    /// </summary>
    /// <returns>Returns xml string with the serialized object's values</returns>
    public string GetSerialization()
    {
      var sb = new StringBuilder();

      var writer = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());

      GetSerialization(writer);

      // The writer is flushed and closed before reading the builder so that all buffered output,
      // including closing tags, is in the returned string.
      writer.Flush();
      writer.Close();

      return sb.ToString();
    }
    /// <summary>
    /// Gets one of the two XML serializations of the object.
    /// </summary>
    /// <param name="xmlWriter">An XML FragmentWriter to be used for the serialization.</param>
    public void GetSerialization(XmlWriter xmlWriter)
    {
      xmlWriter.WriteStartElement("SQLSearchParameters");

      // Flags, counts and ids are written only when they differ from their default, keeping the
      // XML short; the loader relies on missing elements meaning the default.
      if (this.SearchWithinViewableRights)
      {
        xmlWriter.WriteStartElement("SearchWithinViewableRights");
        xmlWriter.WriteString(this.SearchWithinViewableRights.ToString());
        xmlWriter.WriteEndElement();
      }

      if (this.AllowParallelism)
      {
        xmlWriter.WriteStartElement("AllowParallelism");
        xmlWriter.WriteString(this.AllowParallelism.ToString());
        xmlWriter.WriteEndElement();
      }

      // RequiredJoins is always written, even when zero, and as its integer value rather than its
      // name, so the XML stays readable whatever the enum names become.
      xmlWriter.WriteStartElement("RequiredJoins");
      xmlWriter.WriteString(Convert.ToInt32(this.RequiredJoins).ToString());
      xmlWriter.WriteEndElement();

      // Zero and negative limits are both left out, so a negative MaxNumberOfResults reads back as
      // zero.
      if (this.MaxNumberOfResults > 0)
      {
        xmlWriter.WriteStartElement("MaxNumberOfResults");
        xmlWriter.WriteString(this.MaxNumberOfResults.ToString());
        xmlWriter.WriteEndElement();
      }

      if (this.UserID != Guid.Empty)
      {
        xmlWriter.WriteStartElement("UserID");
        xmlWriter.WriteString(this.UserID.ToString());
        xmlWriter.WriteEndElement();
      }

      if (this.SearchArchive)
      {
        xmlWriter.WriteStartElement("SearchArchive");
        xmlWriter.WriteString(this.SearchArchive.ToString());
        xmlWriter.WriteEndElement();
      }

      if (!string.IsNullOrEmpty(this.OrderByClause))
      {
        xmlWriter.WriteStartElement("OrderByClause");
        xmlWriter.WriteString(this.OrderByClause);
        xmlWriter.WriteEndElement();
      }

      // An empty WhereClauses list is omitted; after loading it stays whatever list the instance
      // already held.
      if (this.WhereClauses.Count > 0)
      {
        BaseSerializationHelper.GetSerialization(this.WhereClauses, xmlWriter, "WhereClauses");
      }

      if (this.SqlParameters.Count > 0)
      {
        // SqlParameters writes its own element; LoadSerialization expects it to be named
        // SqlParameterInfoList.
        this.SqlParameters.GetSerialization(xmlWriter);
      }

      if (this.ImportAllQuotes)
      {
        xmlWriter.WriteStartElement("ImportAllQuotes");
        xmlWriter.WriteString(this.ImportAllQuotes.ToString());
        xmlWriter.WriteEndElement();
      }

      if (this.ShowAggregateQuoteStatuses)
      {
        xmlWriter.WriteStartElement("ShowAggregateQuoteStatuses");
        xmlWriter.WriteString(this.ShowAggregateQuoteStatuses.ToString());
        xmlWriter.WriteEndElement();
      }

      if (this.ShowWorkflowQuotesAsOrdered)
      {
        xmlWriter.WriteStartElement("ShowWorkflowQuotesAsOrdered");
        xmlWriter.WriteString(this.ShowWorkflowQuotesAsOrdered.ToString());
        xmlWriter.WriteEndElement();
      }

      xmlWriter.WriteEndElement(); //SQLSearchParameters
    }
    /// <summary>
    /// Load Serialization
    /// </summary>
    public void LoadSerialization(string sXML)
    {
      // Null or empty input leaves the object unchanged instead of raising an XML parse error.
      if (!string.IsNullOrEmpty(sXML))
      {
        var doc = new XmlDocument();
        doc.LoadXml(sXML);

        LoadSerialization(doc.DocumentElement);
      }
    }
    /// <summary>
    /// Load Serialization
    /// </summary>
    public void LoadSerialization(XmlNode RootNode)
    {
      // A null root leaves every property unchanged rather than throwing.
      if (RootNode == null) return;

      // Elements absent from the XML keep their current values, which is how the defaults skipped
      // by GetSerialization (false, zero, Guid.Empty, empty text, empty lists) survive a round
      // trip on a new instance; loading into an already used instance does not reset them.
      foreach (XmlNode node in RootNode.ChildNodes)
      {
        // Whitespace, comments and text between elements are ignored, and unknown element names
        // fall through the switch silently.
        if (node.NodeType != XmlNodeType.Element) continue;

        switch (node.Name)
        {
          case "SearchWithinViewableRights":
            this.SearchWithinViewableRights = Convert.ToBoolean(node.InnerText);
            break;
          case "AllowParallelism":
            this.AllowParallelism = Convert.ToBoolean(node.InnerText);
            break;
          case "RequiredJoins":
            // The integer is cast straight to RequiredJoins, so an unknown value loads without
            // error as an unnamed enum value.
            this.RequiredJoins = (RequiredJoins)Convert.ToInt32(node.InnerText);
            break;
          case "MaxNumberOfResults":
            this.MaxNumberOfResults = Convert.ToInt32(node.InnerText);
            break;
          case "UserID":
            this.UserID = new Guid(node.InnerText);
            break;
          case "SearchArchive":
            this.SearchArchive = Convert.ToBoolean(node.InnerText);
            break;
          case "OrderByClause":
            this.OrderByClause = node.InnerText;
            break;
          case "WhereClauses":
            this.WhereClauses = BaseSerializationHelper.LoadListStringSerialization(node);
            break;
          case "SqlParameterInfoList":
            // SqlParameters is loaded into the existing list instead of being replaced, unlike
            // WhereClauses, which is replaced by a new list.
            this.SqlParameters.LoadSerialization(node);
            break;
          case "ImportAllQuotes":
            this.ImportAllQuotes = Convert.ToBoolean(node.InnerText);
            break;
          case "ShowAggregateQuoteStatuses":
            this.ShowAggregateQuoteStatuses = Convert.ToBoolean(node.InnerText);
            break;
          case "ShowWorkflowQuotesAsOrdered":
            this.ShowWorkflowQuotesAsOrdered = Convert.ToBoolean(node.InnerText);
            break;
        }
      }
    }

    /// <summary>
    /// Version
    /// </summary>
    const Int16 m_iBinarySerializeVersion = 1;

    /// <summary>
    /// Creates a binary serialized array of bytes representing an object
    /// </summary>
    /// <param name="CalledFromParent">True if this object is serialized within another object
    /// and, thus, should not close the stream.  False if this object is serialized on its own.</param>
    protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
    {
      // The version goes first so LoadBinarySerialization can reject data written with a different
      // field layout before reading anything else.
      writer.WriteOptimized(m_iBinarySerializeVersion);
      writer.Write(this.SearchWithinViewableRights);
      writer.Write(this.AllowParallelism);
      writer.WriteOptimized((int)this.RequiredJoins);
      writer.WriteOptimized(this.MaxNumberOfResults);
      writer.WriteOptimized(this.UserID);
      writer.Write(this.SearchArchive);
      writer.WriteOptimized(this.OrderByClause);
      BaseSerializationHelper.GetBinarySerialization(writer, this.WhereClauses);
      SqlParameters.GetBinarySerialization(writer);
      writer.Write(this.ImportAllQuotes);
      writer.Write(this.ShowAggregateQuoteStatuses);
      writer.Write(this.ShowWorkflowQuotesAsOrdered);

      return SerializationWriter.ReturnData(writer, CalledFromParent);
    }
    /// <summary>
    /// Loads a binary serialized array of bytes into an object's properties
    /// </summary>
    /// <param name="CalledFromParent">True if this object is serialized within another object
    /// and, thus, should not close the stream.  False if this object is serialized on its own.</param>
    protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
    {
      Int16 iVersion = reader.ReadOptimizedInt16();
      // Any version other than the current one is rejected, older data included; there is no
      // upgrade path for earlier layouts.
      if (iVersion != m_iBinarySerializeVersion)
      {
        throw new Exception(SerializationReader.GetVersionMismatchMessage());
      }
      this.SearchWithinViewableRights = reader.ReadBoolean();
      this.AllowParallelism = reader.ReadBoolean();
      // Each field is read in exactly the order GetBinarySerialization writes it, with the
      // matching plain or optimized read; reordering, adding or removing a field on one side only
      // shifts every later value, so change both methods together and raise
      // m_iBinarySerializeVersion.
      this.RequiredJoins = (RequiredJoins)reader.ReadOptimizedInt32();
      this.MaxNumberOfResults = reader.ReadOptimizedInt32();
      this.UserID = reader.ReadOptimizedGuid();
      this.SearchArchive = reader.ReadBoolean();
      this.OrderByClause = reader.ReadOptimizedString();
      this.WhereClauses = BaseSerializationHelper.LoadBinarySerialization(reader);
      SqlParameters.LoadBinarySerialization(reader);
      this.ImportAllQuotes = reader.ReadBoolean();
      this.ShowAggregateQuoteStatuses = reader.ReadBoolean();
      this.ShowWorkflowQuotesAsOrdered = reader.ReadBoolean();

      // When nested inside a parent object the shared stream stays open so the parent can keep
      // reading the fields that follow.
      if (!CalledFromParent) reader.Close();
    }
  }
}
