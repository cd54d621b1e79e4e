/*
 * Persists and reloads a quote's attachments, together with the signed-document rows and signature
 * lists tied to report attachments. It also loads quote discounts and project data, and reads and
 * rewrites workflow statuses and workflow groups. Saving attachments runs one upsert batch per
 * attachment on the caller's open connection, replaces that attachment's signatures, and finally
 * hands the list of saved row IDs to a delete procedure. Loading reads all attachments of a quote
 * in one query and then fetches signatures per signed document; attachment blobs come either with
 * that query, filtered by a hash list, or later one at a time on a fresh connection. The workflow
 * save methods run delete procedures first, then insert every list entry through a schema-only
 * data adapter, changing IDs and orders on the passed objects as they go.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ZALDETIA.CommonLibrary;
using ZALDETIA.IDataAccess;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.RemoteDataAccessSQL
{
    public partial class RemoteDataAccessSQL: ARemoteDataAccessSQL
    {
        /// <summary>
        /// Saves every attachment in oQD.QuoteAttachments on the already open pplusConn and writes
        /// each row's QuoteAttachmentID back onto its attachment before calling
        /// DeleteQuoteAttachments with the IDs it saved.
        /// </summary>
        public void SaveQuoteAttachments(clsQuotation oQD, SqlConnection pplusConn)
        {
            // Collects the QuoteAttachmentID of each saved row as "id,", so saving rows 12 and 15
            // builds "12,15," before the trailing comma is cut.
            string savedAttachmentIDs = string.Empty;

            // One batch per attachment: it updates the row with the same AttachmentID or inserts a
            // new one, leaves AttachmentData untouched on update when @Data is NULL, reads back
            // the row's QuoteAttachmentID, and when @AttachmentType is 2 inserts or updates the
            // matching SignedDocuments row and puts its ID in the @SignedDocumentID output. For
            // any other type @SignedDocumentID stays NULL, which the C# code uses to skip the
            // signature step. The final SELECT is the single result row the reader below consumes.
            const string sSQLPic = @"
SET @SignedDocumentID = NULL; --KTV 12/15 TQ-125
	IF @CreatedDate IS NULL SET @CreatedDate=GetDate();  --*PLN 10/09/14 WPL032267 Default CreatedDate to GetDate()

	--*GRD+1 10/09/13 WPL29119 Remove QuoteID from where clause to improve performance
	IF EXISTS (SELECT 1 FROM QuoteAttachments WHERE AttachmentID = @AttachmentID)	
	BEGIN
	
		IF (@Data IS NOT NULL)
		BEGIN
			
		
			UPDATE QuoteAttachments
			SET QuoteID = @QuoteID,
				LineItemMasterID = @LineItemMasterID,
				AttachmentData = @Data,			
				AttachmentCreatedDate = @CreatedDate,
				AttachmentFilename = @FileName,
				AttachmentHashCode = @Hashcode,
				AttachmentDescription = @Description,
				ShowInReports = @ShowInReports,
				Thumbnail = @Thumbnail,
				AttachmentType = @AttachmentType,
				AttachmentSource = @AttachmentSource,
				LineID = @LineID,
				AttachmentNumber = @AttachmentNumber,
				AccessScope = @AccessScope --*HVQ++ 01/10/18 WEB-1448
			--*GRD+1 10/09/13 WPL29119 Remove QuoteID from where clause to improve performance
			WHERE AttachmentID = @AttachmentID
				
		END	
		ELSE
		BEGIN
		
			UPDATE QuoteAttachments
			SET QuoteID = @QuoteID,
				LineItemMasterID = @LineItemMasterID,				
				AttachmentCreatedDate = @CreatedDate,
				AttachmentFilename = @FileName,
				AttachmentHashCode = @Hashcode,
				AttachmentDescription = @Description,
				ShowInReports = @ShowInReports,
				Thumbnail = @Thumbnail,
				AttachmentType = @AttachmentType,
				AttachmentSource = @AttachmentSource,
				LineID = @LineID,
				AttachmentNumber = @AttachmentNumber,
				AccessScope = @AccessScope --*HVQ++ 01/10/18 WEB-1448	
			--*GRD+1 10/09/13 WPL29119 Remove QuoteID from where clause to improve performance
			WHERE AttachmentID = @AttachmentID
		
		END
			
	END
	ELSE
	BEGIN
		--*HVQ+parameter 01/10/18 WEB-1448 Include InternalOnly in insert
		INSERT INTO QuoteAttachments
		(QuoteID, LineItemMasterID, AttachmentData, AttachmentCreatedDate, AttachmentFilename, AttachmentHashcode, AttachmentDescription, ShowInReports, Thumbnail, AttachmentID, AttachmentType, AttachmentSource, LineID, AttachmentNumber, AccessScope)
		VALUES (@QuoteID, @LineItemMasterID, @Data, @CreatedDate, @Filename, @Hashcode, @Description, @ShowInReports, @Thumbnail, @AttachmentID, @AttachmentType, @AttachmentSource, @LineID, @AttachmentNumber, @AccessScope)
	
	END
		
	--KTV+3 12/15 TQ-125 calculate higher up
	DECLARE @QuoteAttachmentID INT;    
	SELECT @QuoteAttachmentID = QuoteAttachmentID FROM QuoteAttachments  --*GRD+1 10/09/13 WPL29119 Remove QuoteID from where clause to improve performance
	WHERE AttachmentID = @AttachmentID			
		
	--KTV 12/15 TQ-125 save signed document row for an attachment that is a report
	IF @AttachmentType = 2
	BEGIN	
	  SELECT @SignedDocumentID = SignedDocumentID 
	  FROM SignedDocuments 
	  WHERE QuoteID = @QuoteID AND QuoteAttachmentID = @QuoteAttachmentID	  
	  
	  IF @SignedDocumentID IS NULL
	  BEGIN
	    INSERT SignedDocuments (QuoteID, UserID, SignatureTime, DocumentDataComp, ReportID, QuoteAttachmentID)
	    VALUES (@QuoteID, @UserID, @CreatedDate, NULL, @ReportID, @QuoteAttachmentID)
	    SET @SignedDocumentID = SCOPE_IDENTITY();
	  END
	  ELSE
	  BEGIN
	    UPDATE SignedDocuments
	    SET QuoteID = @QuoteID, UserID = @UserID, SignatureTime = @CreatedDate, DocumentDataComp = NULL, ReportID = @ReportID, QuoteAttachmentID = @QuoteAttachmentID
	    WHERE SignedDocumentID = @SignedDocumentID
	  END
	END	

    SELECT @QuoteAttachmentID as QuoteAttachmentID; --KTV 12/15 TQ-125 calculate higher up"; 

            // Each attachment gets its own command; the parameter names must match the batch text,
            // and every variable the batch reads must be added even when its value is NULL,
            // because SQL Server rejects an undeclared variable.
            foreach (QuoteAttachmentBase attachment in oQD.QuoteAttachments)
            {
                //ASSINGS THE @Data param TO A DBNull OR A BYTE ARRAY
                SqlCommand cmd = new SqlCommand(sSQLPic, pplusConn);
                cmd.CommandType = CommandType.Text;

                // AttachmentID is the key the batch matches on, so two attachments with the same
                // AttachmentID in the list write the same row, the later one winning.
                cmd.Parameters.AddWithValue("@AttachmentID", attachment.AttachmentID);
                cmd.Parameters.AddWithValue("@QuoteID", attachment.QuoteID);

                // Guid.Empty means no line item and is stored as NULL; the same rule is applied to
                // LineID, UserID and ReportID below.
                if (attachment.LineItemMasterID != Guid.Empty)
                {
                    cmd.Parameters.AddWithValue("@LineItemMasterID", attachment.LineItemMasterID);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@LineItemMasterID", DBNull.Value);
                }

                // A null or empty description is stored as NULL rather than an empty string; the
                // SQL type of the text parameters comes from GetVarCharType for this connection
                // string.
                if (string.IsNullOrEmpty(attachment.Description)) 
                    cmd.Parameters.Add(new SqlParameter("@Description", DBNull.Value) { SqlDbType = ParadigmPlus.DetermineI18NStatus.GetVarCharType(this.ConnectionString) });
                else
                    cmd.Parameters.Add(new SqlParameter("@Description", attachment.Description) { SqlDbType = ParadigmPlus.DetermineI18NStatus.GetVarCharType(this.ConnectionString) });

                // The blob is sent only when the attachment is marked Dirty and holds data;
                // otherwise @Data is NULL, which on an existing row keeps the stored
                // AttachmentData and on a new row inserts NULL. Both branches type the parameter
                // as Image.
                if (attachment.Dirty == true && attachment.AttachmentData != null)
                    cmd.Parameters.Add(new SqlParameter("@Data", attachment.AttachmentData) { SqlDbType = SqlDbType.Image });
                else
                {
                    SqlParameter prm = new SqlParameter("@Data", SqlDbType.Image);
                    prm.Value = DBNull.Value;
                    cmd.Parameters.Add(prm);
                }
                // DateTime.MinValue marks an unset date and is replaced with GetServerTime(); the
                // batch also replaces a NULL date with GETDATE().
                if (attachment.AttachmentCreatedDate == DateTime.MinValue)
                {
                    cmd.Parameters.AddWithValue("@CreatedDate", GetServerTime());
                }
                else
                {
                    cmd.Parameters.AddWithValue("@CreatedDate", attachment.AttachmentCreatedDate);
                }
                cmd.Parameters.Add(new SqlParameter("@FileName", attachment.AttachmentFileName) { SqlDbType = ParadigmPlus.DetermineI18NStatus.GetVarCharType(this.ConnectionString) });
                cmd.Parameters.AddWithValue("@Hashcode", attachment.AttachmentHashCode);
                cmd.Parameters.AddWithValue("@ShowInReports", attachment.ShowInReports);
                // Enums are sent as their integer values, matching the integer casts
                // LoadQuoteAttachments uses when it reads them back.
                cmd.Parameters.AddWithValue("@AttachmentType", Convert.ToInt32(attachment.AttachmentType));
                cmd.Parameters.AddWithValue("@AttachmentSource", Convert.ToInt32(attachment.AttachmentSource));

                if (attachment.LineID != Guid.Empty)
                {
                    cmd.Parameters.AddWithValue("@LineID", attachment.LineID);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@LineID", DBNull.Value);
                }
                cmd.Parameters.AddWithValue("@AttachmentNumber", attachment.AttachmentNumber);
                // A missing thumbnail is stored as NULL; LoadQuoteAttachments checks for DBNull
                // before casting it back to a byte array.
                if (attachment.Thumbnail != null)
                {
                    cmd.Parameters.Add(new SqlParameter("@Thumbnail", attachment.Thumbnail) { SqlDbType = SqlDbType.Image });
                }
                else
                {
                    SqlParameter prm = new SqlParameter("@Thumbnail", SqlDbType.Image);
                    prm.Value = DBNull.Value;
                    cmd.Parameters.Add(prm);
                }
                cmd.Parameters.AddWithValue("@UserID", attachment.UserID == Guid.Empty ? (Object)DBNull.Value : attachment.UserID);
                cmd.Parameters.AddWithValue("@ReportID", attachment.ReportID == Guid.Empty ? (Object)DBNull.Value : attachment.ReportID);
                // Output parameter the batch fills with the SignedDocuments ID for report
                // attachments; ADO.NET makes its value readable only after the reader below is
                // closed, so it is checked after the using block.
                var sigPrm = cmd.Parameters.Add("@SignedDocumentID", SqlDbType.Int);
                sigPrm.Direction = ParameterDirection.Output;

                // include AccessScope parameter
                cmd.Parameters.AddWithValue("@AccessScope", attachment.AccessScope);

                // Reads the single QuoteAttachmentID row; if no row comes back the attachment
                // keeps its previous QuoteAttachmentID, and that value is still appended to the
                // saved list.
                using (SqlDataReader reader = cmd.ExecuteReader()) {  // ExecuteReader gets back the QuoteAttachmentID from SQL
                  if (reader.Read()) {
                    attachment.QuoteAttachmentID = Convert.ToInt32(reader["QuoteAttachmentID"]);
                  }
                }
                savedAttachmentIDs = savedAttachmentIDs + attachment.QuoteAttachmentID + ",";

                // save signatures for a signed document/report
                if (sigPrm.Value != DBNull.Value) {
                  // Reached only for report attachments whose batch set @SignedDocumentID.
                  // Existing signatures for that document are deleted first and the current list
                  // is inserted, so the stored signatures mirror attachment.Signatures; a null or
                  // empty list leaves the document with none.
                  int signedDocumentID = Convert.ToInt32(sigPrm.Value);

                  SqlCommand sigCmd = pplusConn.CreateCommand();
                  sigCmd.CommandText = "DELETE FROM SignedDocumentsSignatures WHERE SignedDocumentID = @SignedDocumentID";
                  sigCmd.Parameters.AddWithValue("@SignedDocumentID", signedDocumentID);
                  sigCmd.ExecuteNonQuery();
                  
                  if (attachment.Signatures != null && attachment.Signatures.Count > 0) {
                    sigCmd.CommandText = "INSERT SignedDocumentsSignatures (SignedDocumentID, SignatureType, Name, SignatureDate) VALUES (@SignedDocumentID, @SignatureType, @SignatureName, @SignatureDate)";
                    foreach (var sig in attachment.Signatures) {
                      // Parameters are cleared for each signature because the command is reused; a
                      // null name is stored as an empty string and a DateTime.MinValue date as
                      // NULL.
                      sigCmd.Parameters.Clear();
                      sigCmd.Parameters.AddWithValue("@SignedDocumentID", signedDocumentID);
                      sigCmd.Parameters.AddWithValue("@SignatureType", Convert.ToInt32(sig.SignatureType));
                      sigCmd.Parameters.AddWithValue("@SignatureName", sig.Name ?? string.Empty);
                      sigCmd.Parameters.AddWithValue("@SignatureDate", sig.SignatureDate == DateTime.MinValue ? DBNull.Value : (object)sig.SignatureDate);
                      sigCmd.ExecuteNonQuery();
                    }
                  }
                }
            }

            // Cuts the trailing comma, so "12,15," becomes "12,15"; with no attachments the string
            // stays empty and is passed on empty.
            if (savedAttachmentIDs.Length > 0)
            {
                savedAttachmentIDs = savedAttachmentIDs.Substring(0, savedAttachmentIDs.Length - 1);
            }

            // Runs only after every attachment is saved, passing the quote ID and the
            // comma-separated list of row IDs just written.
            DeleteQuoteAttachments(oQD.QuotationID, pplusConn, savedAttachmentIDs);
        }
        /// <summary>
        /// Calls the DeleteQuoteAttachments procedure on the caller's open connection with the
        /// quote ID and the ID list built in SaveQuoteAttachments.
        /// </summary>
        private void DeleteQuoteAttachments(Guid QuoteID, SqlConnection pplusConn, string AttachmentIDs)
        {
            SqlCommand cmd = new SqlCommand("DeleteQuoteAttachments", pplusConn);
            cmd.Parameters.AddWithValue("@QuoteID", QuoteID);
            cmd.Parameters.AddWithValue("@AttachmentIDs", AttachmentIDs);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// Sets oQD.ProjectID and oQD.ProjectInfo. The ID is looked up with GetProjectID when it is
        /// negative or when alwaysLoadProject is set, passing the opportunity ID and, when
        /// configuration is present, its ProjectLevelDataForOpportunities flag; the project is
        /// loaded only for a non-negative ID.
        /// </summary>
        private void LoadProjectData(clsQuotation oQD, SqlConnection oPPlusConn, bool alwaysLoadProject)
        {
            if (oQD.ProjectID < 0 | alwaysLoadProject)
                oQD.ProjectID = GetProjectID(oQD.ProjectName, oQD.Opportunity.ID, (m_oAppConfig != null) ? m_oAppConfig.ProjectLevelDataForOpportunities : false);

            if (oQD.ProjectID >= 0)
                oQD.ProjectInfo = LoadProject(oQD.ProjectID);

            // With project-level data for opportunities on, a project whose OpportunityID is empty
            // or differs from the quote's opportunity triggers one forced reload. The nested call
            // passes true, which skips this block, so the recursion goes at most one level deep.
            if (!alwaysLoadProject && m_oAppConfig != null && m_oAppConfig.ProjectLevelDataForOpportunities && !string.IsNullOrEmpty(oQD.Opportunity.ID))
            {
                //If project is there but associated opportunityID is null then update the projectID for this quote and load project again.
                if (string.IsNullOrEmpty(oQD.ProjectInfo.OpportunityID) || oQD.Opportunity.ID != oQD.ProjectInfo.OpportunityID)
                {
                    LoadProjectData(oQD, oPPlusConn, true); // This will then get the projectID from GetProjectID and load the project again
                }
            }
        }        
        /// <summary>
        /// Reads by column ordinal, so LoadQuoteDiscounts must return ID, name, price level, value,
        /// value type and the two charge flags in that order, with both enum columns as tinyint
        /// because GetByte does no conversion; a NULL in any of them makes the typed getter throw.
        /// No rows give an empty list.
        /// </summary>
        private QuoteDiscountList LoadQuoteDiscounts(Guid quoteID, SqlConnection pplusConn)
        {
            QuoteDiscountList discountList = new QuoteDiscountList();

            SqlCommand cmd = new SqlCommand("LoadQuoteDiscounts", pplusConn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@QuoteID", quoteID);
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    QuoteDiscount quoteDiscount = new QuoteDiscount();
                    quoteDiscount.ID = reader.GetInt32(0);
                    quoteDiscount.Name = reader.GetString(1);
                    quoteDiscount.PriceLevel = (QuoteDiscountPriceLevel)reader.GetByte(2);
                    quoteDiscount.Value = reader.GetDecimal(3);
                    quoteDiscount.ValueType = (QuoteDiscountValueType)reader.GetByte(4);
                    quoteDiscount.IncludeCharges = reader.GetBoolean(5);
                    quoteDiscount.IncludeSetupCharges = reader.GetBoolean(6);

                    discountList.Add(quoteDiscount);
                }
            }

            return discountList;
        }
        /// <summary>
        /// Appends one attachment per QuoteAttachments row of the quote to oQD.QuoteAttachments and
        /// marks each as not Dirty. A null attachmentHashCodeList leaves AttachmentData out of the
        /// query and every attachment with DataLoaded false, for FillQuoteAttachmentData to fill
        /// later; a non-null list brings the blobs in with the rows.
        /// </summary>
        private void LoadQuoteAttachments(clsQuotation oQD, SqlConnection pplusConn, AttachmentHashCodeList attachmentHashCodeList)
        {
            bool bLoadAttachmentData = attachmentHashCodeList != null; //if attachmentHashCodeList is there then load attachmentData from DB otherwise will load thumbnail object on demand

            // Maps each SignedDocumentID found by the join to its attachment, so signatures can be
            // read once the main reader is closed.
            Dictionary<int, QuoteAttachmentBase> dictionarySignedRevisions = new Dictionary<int, QuoteAttachmentBase>();

            string sSQLPic;
            // The column list differs only by AttachmentData, which is why
            // reader["AttachmentData"] is read only when bLoadAttachmentData is true; asking the
            // reader for an absent column throws.
            sSQLPic = "SELECT QA.QuoteAttachmentID,QA.QuoteID,QA.LineItemMasterID";
            if (bLoadAttachmentData)
            {
                sSQLPic += ",QA.AttachmentData";
            }
            sSQLPic += ",QA.AttachmentCreatedDate,QA.AttachmentFileName,QA.AttachmentHashCode,QA.AttachmentDescription, QA.ShowInReports, QA.Thumbnail, QA.AttachmentID,QA.AttachmentType, QA.AttachmentSource, QA.LineID, QA.AttachmentNumber, QA.AccessScope";
            sSQLPic += ",SD.SignedDocumentID,SD.UserID,SD.ReportID";
            sSQLPic += " FROM QuoteAttachments QA";
            // The outer join keeps attachments without a SignedDocuments row; for them the SD
            // columns are NULL and the signed-document block below is skipped.
            sSQLPic += " LEFT OUTER JOIN SignedDocuments SD ON QA.QuoteAttachmentID = SD.QuoteAttachmentID";
            sSQLPic += " WHERE QA.QuoteID = @QuoteID";

            using (SqlCommand cmd = CreateCommand(pplusConn, sSQLPic, CommandType.Text))
            {
                cmd.Parameters.AddWithValue("@QuoteID", oQD.QuotationID);

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        QuoteAttachmentBase attachment = new QuoteAttachmentBase();

                        //READS THE QuoteAttachment Table
                        attachment.QuoteAttachmentID = Convert.ToInt32(reader["QuoteAttachmentID"]);
                        attachment.QuoteID = new Guid(reader["QuoteID"].ToString());
                        if (reader["LineItemMasterID"] != DBNull.Value)
                        {
                            attachment.LineItemMasterID = new Guid(reader["LineItemMasterID"].ToString());
                        }
                        // Trimmed so that padding in the stored hash does not affect the
                        // comparison with the caller's hash below.
                        attachment.AttachmentHashCode = reader["AttachmentHashCode"].ToString().Trim();                        

                        // A blob is kept when its AttachmentID is not in the caller's hash list,
                        // or when it is but the stored hash differs; for example, a list entry
                        // with the same ID and the same hash "A1" as the row leaves AttachmentData
                        // null.
                        if (bLoadAttachmentData && reader["AttachmentData"] != DBNull.Value)
                        {
                            bool attachmentFoundInAttachmentHashCodeList = false;
                            string hashCode = string.Empty;
                            // A NULL AttachmentID becomes Guid.Empty here, so it matches only a
                            // list entry whose AttachmentID is also Guid.Empty.
                            Guid readerAttachmentID = reader["AttachmentID"] != DBNull.Value ? new Guid(reader["AttachmentID"].ToString()) : Guid.Empty;
                            foreach (AttachmentHashCode attachHashCodeObject in attachmentHashCodeList)
                            {
                                if (attachHashCodeObject.AttachmentID == readerAttachmentID)
                                {
                                    hashCode = attachHashCodeObject.HashCode;
                                    attachmentFoundInAttachmentHashCodeList = true;
                                    break;
                                }
                            }

                            if (attachmentFoundInAttachmentHashCodeList)
                            {
                                if (attachment.AttachmentHashCode != hashCode)
                                {
                                    attachment.AttachmentData = (byte[])reader["AttachmentData"];
                                }
                            }
                            else
                            {
                                attachment.AttachmentData = (byte[])reader["AttachmentData"];
                            }
                        }

                        attachment.AttachmentCreatedDate = Convert.ToDateTime(reader["AttachmentCreatedDate"]);
                        attachment.AttachmentFileName = reader["AttachmentFileName"].ToString();
                        if (reader["AttachmentDescription"] != DBNull.Value)
                        {
                            attachment.Description = reader["AttachmentDescription"].ToString();
                        }
                        if (reader["ShowInReports"] != DBNull.Value)
                        {
                            attachment.ShowInReports = Convert.ToBoolean(reader["ShowInReports"]);
                        }
                        if (reader["Thumbnail"] != DBNull.Value)           // The Attachments may not always have a thumbnail so we 
                        {                                                  // have to check for a DBNull.  DBNull objects will not cast to arrays.
                            attachment.Thumbnail = (byte[])reader["Thumbnail"];
                        }

                        if (reader["AttachmentID"] != DBNull.Value)
                        {
                            attachment.AttachmentID = new Guid(reader["AttachmentID"].ToString());
                        }
                        if (reader["AttachmentType"] != DBNull.Value)
                        {
                            attachment.AttachmentType = (QuoteAttachmentType)Convert.ToInt32(reader["AttachmentType"]);
                        }
                        if (reader["AttachmentSource"] != DBNull.Value)
                        {
                            attachment.AttachmentSource = (QuoteAttachmentSource)Convert.ToInt32(reader["AttachmentSource"]);
                        }

                        if (reader["LineID"] != DBNull.Value)
                        {
                            attachment.LineID = new Guid(reader["LineID"].ToString());
                        }

                        if (reader["AttachmentNumber"] != DBNull.Value)
                        {
                            attachment.AttachmentNumber = Convert.ToInt32(reader["AttachmentNumber"]);
                        }

                        // Report attachments carry a SignedDocuments row; its ID is remembered for
                        // the signature query, and ReportID and UserID, cast directly to Guid,
                        // become Guid.Empty when NULL. Assigning by key means a repeated ID keeps
                        // only the last attachment.
                        if (reader["SignedDocumentID"] != DBNull.Value) {
                          var signedDocID = Convert.ToInt32(reader["SignedDocumentID"]);
                          dictionarySignedRevisions[signedDocID] = attachment;
                          attachment.ReportID = reader["ReportID"] == DBNull.Value ? Guid.Empty : (Guid)reader["ReportID"];
                          attachment.UserID = reader["UserID"] == DBNull.Value ? Guid.Empty : (Guid)reader["UserID"];
                        }

                        // include AccessScope property
                        if (reader["AccessScope"] != DBNull.Value)
                        {
                            attachment.AccessScope = (QuoteAttachmentAccessScope)Convert.ToInt32(reader["AccessScope"]);
                        }
                        
                        // Set after every property assignment, so a freshly loaded attachment
                        // counts as unchanged and SaveQuoteAttachments sends @Data as NULL for it
                        // unless it is marked Dirty later.
                        attachment.Dirty = false;

                        // DataLoaded is true only when the blob was actually read; a row skipped
                        // by the hash match or loaded without the data column stays false so
                        // FillQuoteAttachmentData can fetch it.
                        if (bLoadAttachmentData && attachment.AttachmentData != null)
                        {
                            attachment.DataLoaded = true;
                        }
                        else
                        {
                            attachment.DataLoaded = false;
                        }

                        oQD.QuoteAttachments.Add(attachment);
                    }
                }

                // Get Signatures
                if (dictionarySignedRevisions.Count > 0) {
                  // Runs only after the main reader is disposed, reusing the same command and
                  // connection for one query per signed document. Signatures is assigned only when
                  // the query returns rows, so a document without signatures leaves the property
                  // as it was.
                  cmd.CommandText = "SELECT SignatureType,Name,SignatureDate FROM SignedDocumentsSignatures WHERE SignedDocumentID = @SignedDocumentID";
                  foreach (var kvp in dictionarySignedRevisions) {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("SignedDocumentID", kvp.Key);
                    var quote = kvp.Value;
                    using (var sigReader = cmd.ExecuteReader()) {
                      if (sigReader.HasRows) {
                        quote.Signatures = new List<SignedDocumentSignature>();
                        while (sigReader.Read()) {
                          SignedDocumentSignature signature = new SignedDocumentSignature();
                          signature.SignatureType = (WBCSignatureType)Convert.ToInt32(sigReader["SignatureType"]);
                          signature.Name = sigReader["Name"].ToString();
                          signature.SignatureDate = sigReader["SignatureDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(sigReader["SignatureDate"]);
                          quote.Signatures.Add(signature);
                        }
                      }
                    }
                  }
                }
            }
        }
        // Fetches attachment/image data on demand.
        public override bool FillQuoteAttachmentData(QuoteAttachmentBase Attachment)
        {
            // Fetches one attachment's blob through the LoadQuoteAttachmentData procedure on a new
            // connection to sDataBaseLocation, matching on QuoteID and AttachmentID. It returns
            // true and sets DataLoaded on the first row whose first column is not NULL; with no
            // rows or only NULL data it returns false and leaves the attachment unchanged. The
            // early return still disposes the reader and connection through the using blocks.
            bool bRetVal = false;

            using (SqlConnection sqlPPlusConn = new SqlConnection())
            {
                sqlPPlusConn.ConnectionString = sDataBaseLocation;
                sqlPPlusConn.Open();

                SqlCommand cmd = new SqlCommand("LoadQuoteAttachmentData", sqlPPlusConn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@QuoteID", Attachment.QuoteID);
                cmd.Parameters.AddWithValue("@AttachmentID", Attachment.AttachmentID);

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (!reader.IsDBNull(0))
                        {
                            Attachment.AttachmentData = (byte[])reader[0];
                            Attachment.DataLoaded = true;
                            return true;
                        }
                    }
                }
            }
            return bRetVal;
        }
        /// <summary>
        /// Rewrites the workflow statuses from wsl: it runs DeleteWorkflowStatus, inserts one row
        /// per list entry, then calls UpdateUserLastUpdateDateAllUsers. It also changes the list's
        /// objects, giving new IDs to entries with StatusID 0 and shifting nonzero StatusOrder
        /// values.
        /// </summary>
        public override void SaveWorkflowStatus(WorkflowStatusList wsl)
        {
            int nProposedStatus = 0;

            using (SqlConnection sqlPPlusConn = new SqlConnection())
            {
                sqlPPlusConn.ConnectionString = sDataBaseLocation;
                sqlPPlusConn.Open();
                DeleteWorkflowStatus(sqlPPlusConn);

                // The query returns no rows, so Fill loads only the WorkflowStatuses schema with
                // its key; the command builder attaches itself to the adapter and supplies the
                // INSERT that Update uses for the new rows.
                SqlDataAdapter oDataAdapter = new SqlDataAdapter(new SqlCommand("select * from WorkflowStatuses where 1=0", sqlPPlusConn) { CommandType = CommandType.Text });
                oDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                new SqlCommandBuilder(oDataAdapter);

                oDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                DataSet perDS = new DataSet();
                oDataAdapter.Fill(perDS, "WorkflowStatuses");

                int statusNum = 0;

                // First pass: finds the largest existing StatusID and counts the entries with
                // StatusOrder 0 that are of the opportunity-proposed or project-proposed type.
                foreach (WorkflowStatus oWorkflowStatus in wsl)
                {
                    if (oWorkflowStatus.StatusID > statusNum)
                    {
                        statusNum = oWorkflowStatus.StatusID;
                    }
                    if (oWorkflowStatus.StatusOrder == 0)
                    {
                        if (oWorkflowStatus.StatusType == Convert.ToInt32(WorkflowStatusType.OpportunityProposed))
                        {
                            nProposedStatus++;
                        }
                        if (oWorkflowStatus.StatusType == Convert.ToInt32(WorkflowStatusType.ProjectProposed))
                        {
                            nProposedStatus++;
                        }
                    }
                }
                foreach (WorkflowStatus oWorkflowStatus in wsl)
                {
                    DataRow row = perDS.Tables[0].NewRow();

                    // A missing ID gets one more than the largest ID in the list or assigned so far.
                    // For example, with IDs 1 and 4 in the list, a status with ID 0 gets 5. IDs
                    // that appear later in the list are also considered.
                    if (oWorkflowStatus.StatusID == 0)
                    {
                        oWorkflowStatus.StatusID = statusNum + 1;
                    }

                    row["ID"] = oWorkflowStatus.StatusID;
                    row["Name"] = oWorkflowStatus.StatusName.Trim();
                    row["Type"] = oWorkflowStatus.StatusType;
                    // Nonzero orders are pushed past the proposed statuses: with two proposed
                    // entries at order 0, an entry with order 1 is stored as 3, and the object
                    // itself is updated to 3.
                    if (oWorkflowStatus.StatusOrder != 0)
                    {
                        oWorkflowStatus.StatusOrder = oWorkflowStatus.StatusOrder + nProposedStatus;
                    }
                    row["StatusOrder"] = oWorkflowStatus.StatusOrder;

                    perDS.Tables[0].Rows.Add(row);

                    // Keeps statusNum at the largest ID assigned so far, so several entries with
                    // StatusID 0 receive consecutive IDs, such as 5 then 6.
                    if (oWorkflowStatus.StatusID > statusNum)
                    {
                        statusNum = oWorkflowStatus.StatusID;
                    }

                }
                // Every row is in the Added state, so Update issues one INSERT per row.
                oDataAdapter.Update(perDS, "WorkflowStatuses");

                new SqlCommand("UpdateUserLastUpdateDateAllUsers", sqlPPlusConn) { CommandType = CommandType.StoredProcedure }.ExecuteNonQuery();

                sqlPPlusConn.Close();
            }
        }
        private void DeleteWorkflowStatus(SqlConnection pplusConn)
        {
            new SqlCommand("DeleteWorkflowStatus", pplusConn) { CommandType = CommandType.StoredProcedure }.ExecuteNonQuery();
        }
        /// <summary>
        /// Appends statuses to wsl without clearing it. A type of -1 runs LoadWorkflowStatus; any
        /// other value runs GetDefaultWorkflowStatus with that type.
        /// </summary>
        public override void LoadWorkflowStatus(WorkflowStatusList wsl, int type)
        {
            using (SqlConnection sqlPPlusConn = new SqlConnection())
            {
                sqlPPlusConn.ConnectionString = sDataBaseLocation;
                sqlPPlusConn.Open();

                SqlCommand cmd;

                if (type == -1)
                {
                    cmd = new SqlCommand("LoadWorkflowStatus", sqlPPlusConn);
                    cmd.CommandType = CommandType.StoredProcedure;
                }
                else
                {
                    cmd = new SqlCommand("GetDefaultWorkflowStatus", sqlPPlusConn);
                    cmd.Parameters.AddWithValue("@Type", type);
                    cmd.CommandType = CommandType.StoredProcedure;
                }

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        WorkflowStatus oWorkflowStatus = new WorkflowStatus();

                        // Columns are read by ordinal: ID as an int and name as a non-NULL string,
                        // which GetInt32 and GetString require.
                        oWorkflowStatus.StatusID = reader.GetInt32(0);
                        oWorkflowStatus.StatusName = reader.GetString(1).Trim();

                        int nOutput = 0;

                        // Type and order are parsed from their text, so a NULL value, whose text
                        // is empty, or any non-integer value fails to parse and leaves the
                        // status's default instead of throwing.
                        if (int.TryParse(reader.GetValue(2).ToString(), out nOutput))
                        {
                            oWorkflowStatus.StatusType = nOutput;
                        }
                        if (int.TryParse(reader.GetValue(3).ToString(), out nOutput))
                        {
                            oWorkflowStatus.StatusOrder = nOutput;
                        }

                        wsl.Add(oWorkflowStatus);
                    }
                    reader.Close();
                    sqlPPlusConn.Close();
                }
            }
        }
        /// <summary>
        /// Rewrites workflow groups from wgl: the group and group-status delete procedures run
        /// first, then every group is inserted under a renumbered ID, overwriting the object's
        /// GroupID, and each group's statuses are saved under that new ID before
        /// UpdateUserLastUpdateDateAllUsers runs.
        /// </summary>
        public override void SaveWorkflowGroup(WorkflowGrpList wgl)
        {
            using (SqlConnection sqlPPlusConn = new SqlConnection())
            {
                sqlPPlusConn.ConnectionString = sDataBaseLocation;
                sqlPPlusConn.Open();

                DeleteWorkflowGroup(sqlPPlusConn);
                DeleteWorkflowGroupStatuses(sqlPPlusConn);

                SqlDataAdapter oDataAdapter = new SqlDataAdapter(new SqlCommand("select * from WorkflowGroup where 1=0", sqlPPlusConn) { CommandType = CommandType.Text });
                oDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                new SqlCommandBuilder(oDataAdapter);

                oDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                DataSet perDS = new DataSet();
                oDataAdapter.Fill(perDS, "WorkflowGroup");
                // IDs restart at 1 on every save regardless of the IDs the groups held before; a
                // list of three groups gets 1, 2 and 3 in list order.
                int groupNum = 1;

                foreach (WorkflowGrp oWorkflowGrp in wgl)
                {
                    DataRow row = perDS.Tables[0].NewRow();

                    oWorkflowGrp.GroupID = groupNum;

                    row["ID"] = oWorkflowGrp.GroupID;
                    row["Name"] = oWorkflowGrp.GroupName.Trim();
                    row["Security"] = oWorkflowGrp.GroupSecurity.Trim();

                    perDS.Tables[0].Rows.Add(row);
                    groupNum++;
                }

                oDataAdapter.Update(perDS, "WorkflowGroup");

                // Runs after Update so the group statuses are written with the GroupID values just
                // assigned.
                foreach (WorkflowGrp workflowGrp in wgl)
                {
                    SaveWorkflowGroupStatuses(workflowGrp.GroupStatuses, sqlPPlusConn, workflowGrp.GroupID);
                }

                new SqlCommand("UpdateUserLastUpdateDateAllUsers", sqlPPlusConn) { CommandType = CommandType.StoredProcedure }.ExecuteNonQuery();

                sqlPPlusConn.Close();
            }
        }
        private void DeleteWorkflowGroup(SqlConnection pplusConn)
        {
            new SqlCommand("DeleteWorkflowGroup", pplusConn) { CommandType = CommandType.StoredProcedure }.ExecuteNonQuery();
        }
        /// <summary>
        /// Appends groups to wgl, then loads statuses with GetWorkflowGroupStatuses on the same
        /// connection once the reader is closed; that loop covers every group in wgl, including any
        /// that were in it before the call.
        /// </summary>
        public override void LoadWorkflowGroup(WorkflowGrpList wgl)
        {
            using (SqlConnection sqlPPlusConn = new SqlConnection())
            {
                sqlPPlusConn.ConnectionString = sDataBaseLocation;
                sqlPPlusConn.Open();
                using (SqlCommand cmd = new SqlCommand("LoadWorkflowGroup", sqlPPlusConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            WorkflowGrp oWorkflowGrp = new WorkflowGrp();

                            // Columns are read by ordinal as ID, name and security, each string
                            // trimmed; GetString requires the name and security columns to be
                            // non-NULL.
                            oWorkflowGrp.GroupID = reader.GetInt32(0);
                            oWorkflowGrp.GroupName = reader.GetString(1).Trim();
                            oWorkflowGrp.GroupSecurity = reader.GetString(2).Trim();

                            wgl.Add(oWorkflowGrp);
                        }
                        reader.Close();
                    }
                }

                foreach (WorkflowGrp workflowGrp in wgl)
                {
                    WorkflowStatusList statusList = new WorkflowStatusList();
                    GetWorkflowGroupStatuses(statusList, sqlPPlusConn, workflowGrp.GroupID);
                    workflowGrp.GroupStatuses = statusList;
                }

                sqlPPlusConn.Close();
            }
        }
    }
}
