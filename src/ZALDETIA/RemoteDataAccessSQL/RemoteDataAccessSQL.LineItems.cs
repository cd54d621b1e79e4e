/*
 * Saves and loads the child records of a quote line item in SQL Server: taxes, colors, notes,
 * limitations, integration data, special-order unit details and unit drawing images. It also
 * handles the shared unit-configuration hash entries and client note types. The table-backed Save
 * helpers all use one upsert pattern: select by LineItemID through a SqlDataAdapter, edit the
 * first row or add a new one, then call Update so the attached SqlCommandBuilder writes it. The
 * Delete helpers and the stored-procedure Save helpers run on the connection the caller passes in,
 * so the caller owns opening, closing and any transaction around them. The public Load and Exists
 * members open a connection for each call instead.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.IDataAccess;

namespace ZALDETIA.RemoteDataAccessSQL
{
    /// <summary>
    /// Summary description for RemoteDataAccessSQL.
    /// </summary>
    public partial class RemoteDataAccessSQL : IDataAccess.ARemoteDataAccessSQL
    {
        #region Misc Helper Functions

        /// <summary>
        /// Writes the line item's tax flags and surtax when HasLineItemsTaxesData reports data, and
        /// otherwise deletes the LineItemsTaxes record for the line item. A line item whose tax
        /// data was cleared therefore does not keep stale tax values.
        /// </summary>
        private void SaveLineItemsTaxes(clsLineItem oLI, SqlConnection pplusConn)
        {
            if (oLI.HasLineItemsTaxesData())
            {
                SqlCommand lineItemTax = new SqlCommand("SaveLineItemsTaxes", pplusConn);
                lineItemTax.CommandType = CommandType.StoredProcedure;
                lineItemTax.Parameters.AddWithValue("@LineItemID", oLI.LineItemID);
                lineItemTax.Parameters.AddWithValue("@DealerFreightTaxable", oLI.DealerFreightTaxable);
                lineItemTax.Parameters.AddWithValue("@DealerHandlingTaxable", oLI.DealerHandlingTaxable);
                lineItemTax.Parameters.AddWithValue("@DealerMiscTaxable", oLI.DealerMiscTaxable);
                lineItemTax.Parameters.AddWithValue("@SurtaxAmount", oLI.TotalSurtaxAmt);

                lineItemTax.ExecuteNonQuery();
            }
            else
            {
                // With no tax data, a separate procedure that takes only the line item ID removes
                // the existing tax row.
                SqlCommand lineItemTax = new SqlCommand("DeleteFromLineItemsTaxes", pplusConn);
                lineItemTax.CommandType = CommandType.StoredProcedure;
                lineItemTax.Parameters.AddWithValue("@LineItemID", oLI.LineItemID);
                lineItemTax.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Runs one stored procedure keyed by the line item ID on the caller's open connection. The
        /// other Delete helpers below have the same shape and differ only in the procedure they
        /// call. Nothing is returned, so whether a row existed is not reported.
        /// </summary>
        private void DeleteLineItemsColor(System.Guid lineItemID, SqlConnection pplusConn)
        {
            SqlCommand sCmd = new SqlCommand("dbo.DeleteLineItemsColor", pplusConn);
            sCmd.CommandType = CommandType.StoredProcedure;
            sCmd.Parameters.AddWithValue("@LineItemID", lineItemID);
            sCmd.ExecuteNonQuery();
        }

        private void DeleteLineItemsIntegrationData(Guid lineItemID, SqlConnection pplusConn)
        {
            var sCmd = new SqlCommand("dbo.DeleteLineItemsIntegrationData", pplusConn)
            {
                CommandType = CommandType.StoredProcedure,
            };

            sCmd.Parameters.AddWithValue("@LineItemID", lineItemID);
            sCmd.ExecuteNonQuery();
        }

        private void DeleteLineItemsLimitations(Guid lineItemID, SqlConnection pplusConn)
        {
            var sCmd = new SqlCommand("dbo.DeleteLineItemsLimitations", pplusConn)
            {
                CommandType = CommandType.StoredProcedure,
            };

            sCmd.Parameters.AddWithValue("@LineItemID", lineItemID);
            sCmd.ExecuteNonQuery();
        }

        private void DeleteLineItemsSpecialOrderUnit(Guid lineItemID, SqlConnection pplusConn)
        {
            var sCmd = new SqlCommand("dbo.DeleteLineItemsSpecialOrderUnit", pplusConn)
            {
                CommandType = CommandType.StoredProcedure,
            };

            sCmd.Parameters.AddWithValue("@LineItemID", lineItemID);
            sCmd.ExecuteNonQuery();
        }

        private void DeleteLineItemsUnitDrawingImage(Guid lineItemID, SqlConnection pplusConn)
        {
            var sCmd = new SqlCommand("dbo.DeleteLineItemsUnitDrawingImage", pplusConn)
            {
                CommandType = CommandType.StoredProcedure,
            };

            sCmd.Parameters.AddWithValue("@LineItemID", lineItemID);
            sCmd.ExecuteNonQuery();
        }

        private void DeleteLineItemsNotes(Guid lineItemID, SqlConnection pplusConn)
        {
            var sCmd = new SqlCommand("dbo.DeleteLineItemsNotes", pplusConn)
            {
                CommandType = CommandType.StoredProcedure,
            };

            sCmd.Parameters.AddWithValue("@LineItemID", lineItemID);
            sCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Upserts the LineItemsLimitations row for a line item. The limitations bytes are stored
        /// as given, without passing through Zip.ZipData, together with quoteLastModified. If the
        /// select returns several rows, only the first is changed.
        /// </summary>
        private void SaveLineItemsLimitations(
            byte[] limitations,
            Guid lineItemID,
            SqlConnection pplusConn,
            DateTime quoteLastModified)
        {
            // LineItemsLimitations will have one to one relation with line items.
            string sqlString = "Select ID, LineItemID,"
                + "LimitationsXMLComp, QuoteLastModified"
                + " from LineItemsLimitations where LineItemID = @LineItemID";

            using (var command = CreateCommand(pplusConn, sqlString, CommandType.Text))
            {
                using (var adapter = new SqlDataAdapter(command))
                {
                    // The builder is never referenced, but creating it hooks it to the adapter so
                    // that Update can generate INSERT and UPDATE statements from the SELECT. This
                    // needs the SELECT to return a primary key or unique column, and the builder
                    // must stay undisposed until Update runs, which the nesting of these using
                    // blocks ensures.
                    using (new SqlCommandBuilder(adapter))
                    {
                        using (var setLineItemsLimitations = new DataSet())
                        {
                            // The parameter is added after the adapter was built from this
                            // command. That works because the adapter keeps this same command
                            // object as its SelectCommand, so the parameter only has to be in
                            // place before Fill.
                            command.Parameters.Add("@LineItemID", SqlDbType.UniqueIdentifier).Value = lineItemID;

                            // AddWithKey makes Fill also load key and column schema. An empty
                            // result still yields a table whose NewRow has every selected column,
                            // and an existing row can be matched by its key when updated.
                            adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                            adapter.Fill(setLineItemsLimitations, "LineItemsLimitations");
                            DataRow drLineItemsLimitations;
                            bool bUpdate = false;

                            // An existing row is edited in place, so Update issues an UPDATE.
                            // Otherwise a detached new row is created and bUpdate stays false, so
                            // the row is added below and Update issues an INSERT.
                            if (setLineItemsLimitations.Tables[0].Rows.Count > 0)
                            {
                                bUpdate = true;
                                drLineItemsLimitations = setLineItemsLimitations.Tables[0].Rows[0];
                            }
                            else
                            {
                                drLineItemsLimitations = setLineItemsLimitations.Tables[0].NewRow();
                                drLineItemsLimitations["LineItemID"] = lineItemID;
                                bUpdate = false;
                            }

                            drLineItemsLimitations["LimitationsXMLComp"] = limitations;
                            drLineItemsLimitations["QuoteLastModified"] = quoteLastModified;

                            // The new row must be attached to the table before Update; otherwise
                            // the adapter sees no change and nothing is written.
                            if (bUpdate == false)
                            {
                                setLineItemsLimitations.Tables[0].Rows.Add(drLineItemsLimitations);
                            }

                            // Update sends only the changed or added row; with nothing changed it
                            // executes no statement.
                            adapter.Update(setLineItemsLimitations, "LineItemsLimitations");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same upsert as the limitations save, with two differences: the integration data string
        /// passes through Zip.ZipData before it is stored in IntegrationDataComp, and the select
        /// command gets the class's CommandTimeOut.
        /// </summary>
        private void SaveLineItemsIntegrationData(string integrationData, System.Guid lineItemID, SqlConnection pplusConn)
        {
            DataSet setLineItemsIntegrationData;
            DataRow drLineItemsIntegrationData;
            string sqlString;
            bool bUpdate = false;
            sqlString = "Select ID, LineItemID,"
                + "IntegrationDataComp"
                + " from LineItemsIntegrationData where LineItemID = @LineItemID";

            SqlCommand cmd = new SqlCommand(sqlString, pplusConn);
            SqlParameter param = new SqlParameter("@LineItemID", SqlDbType.UniqueIdentifier);
            param.Value = lineItemID;
            cmd.Parameters.Add(param);
            cmd.CommandTimeout = CommandTimeOut;
            cmd.CommandType = CommandType.Text;
            SqlDataAdapter adLineItemsIntegrationData = new SqlDataAdapter(cmd);
            setLineItemsIntegrationData = new DataSet();
            // Unused by name but required: the builder attaches itself to the adapter so Update
            // can produce the INSERT or UPDATE.
            SqlCommandBuilder builder = new SqlCommandBuilder(adLineItemsIntegrationData);
            adLineItemsIntegrationData.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            adLineItemsIntegrationData.Fill(setLineItemsIntegrationData, "LineItemsIntegrationData");
            if (setLineItemsIntegrationData.Tables[0].Rows.Count > 0)
            {
                bUpdate = true;
                drLineItemsIntegrationData = setLineItemsIntegrationData.Tables[0].Rows[0];
            }
            else
            {
                drLineItemsIntegrationData = setLineItemsIntegrationData.Tables[0].NewRow();
                drLineItemsIntegrationData["LineItemID"] = lineItemID;
                bUpdate = false;
            }
            drLineItemsIntegrationData["IntegrationDataComp"] = ZALDETIA.CommonLibrary.Zip.ZipData(integrationData);
            if (bUpdate == false)
            {
                setLineItemsIntegrationData.Tables[0].Rows.Add(drLineItemsIntegrationData);
            }
            adLineItemsIntegrationData.Update(setLineItemsIntegrationData, "LineItemsIntegrationData");
        }

        /// <summary>
        /// Stores the line item's color list as one comma-joined string, passed through Zip.ZipData
        /// into LineColorComp, using the same select-then-insert-or-update pattern. colors must not
        /// be null, since its Count is read.
        /// </summary>
        private void SaveLineItemsColor(List<string> colors, System.Guid lineItemID, SqlConnection pplusConn)
        {
            SqlDataAdapter adLineItemsColor;
            DataSet setLineItemsColor;
            DataRow drLineItemsColor;
            string sqlString;
            bool bUpdate = false;

            sqlString = "Select ID, LineItemID,"
                + "LineColorComp"
                + " from LineItemsColor where LineItemID = @LineItemID";

            SqlCommand cmd = new SqlCommand(sqlString, pplusConn);
            SqlParameter param = new SqlParameter("@LineItemID", SqlDbType.UniqueIdentifier);
            param.Value = lineItemID;
            cmd.Parameters.Add(param);
            cmd.CommandTimeout = CommandTimeOut;
            cmd.CommandType = CommandType.Text;
            adLineItemsColor = new SqlDataAdapter(cmd);
            setLineItemsColor = new DataSet();
            SqlCommandBuilder builder = new SqlCommandBuilder(adLineItemsColor);
            adLineItemsColor.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            adLineItemsColor.Fill(setLineItemsColor, "LineItemsColor");
            if (setLineItemsColor.Tables[0].Rows.Count > 0)
            {
                bUpdate = true;
                drLineItemsColor = setLineItemsColor.Tables[0].Rows[0];
            }
            else
            {
                drLineItemsColor = setLineItemsColor.Tables[0].NewRow();
                drLineItemsColor["LineItemID"] = lineItemID;
                bUpdate = false;
            }
            // Joins without a trailing comma, so ["Red", "White"] gives "Red,White". An empty list
            // leaves the empty string, which is still written, so the row exists even with no
            // colors.
            string colorList = "";
            for (int i = 0; i < colors.Count; i++)
            {
                if (i == 0) colorList = colors[i];
                else colorList += "," + colors[i];
            }
            drLineItemsColor["LineColorComp"] = ZALDETIA.CommonLibrary.Zip.ZipData(colorList);
            if (bUpdate == false)
            {
                setLineItemsColor.Tables[0].Rows.Add(drLineItemsColor);
            }
            adLineItemsColor.Update(setLineItemsColor, "LineItemsColor");
        }


        /// <summary>
        /// Upserts the LineItemsSpecialOrderUnit row from the special-order properties of oLI.
        /// Selecting every column lets the command builder write all of them, and each column name
        /// used below must exist in that table or the row indexer throws. Absent optional values
        /// become DBNull, most text and XML fields go through Zip.ZipData, and flag and status
        /// values go through Convert.ToInt32.
        /// </summary>
        private void SaveLineItemsSpecialOrderUnit(clsLineItem oLI, SqlConnection pplusConn, System.Guid lineItemID)
        {
            DataSet setLineItemsSpecialOrderUnit;
            DataRow drLineItemsSpecialOrderUnit;
            string sqlString;
            bool bUpdate = false;

            sqlString = "Select * from LineItemsSpecialOrderUnit where LineItemID = @LineItemID";

            SqlCommand cmd = new SqlCommand(sqlString, pplusConn);
            SqlParameter param = new SqlParameter("@LineItemID", SqlDbType.UniqueIdentifier);
            param.Value = lineItemID;
            cmd.Parameters.Add(param);
            cmd.CommandTimeout = CommandTimeOut;
            cmd.CommandType = CommandType.Text;

            var adLineItemsSpecialOrderUnit = new SqlDataAdapter(cmd);
            setLineItemsSpecialOrderUnit = new DataSet();
            SqlCommandBuilder builder = new SqlCommandBuilder(adLineItemsSpecialOrderUnit);
            adLineItemsSpecialOrderUnit.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            adLineItemsSpecialOrderUnit.Fill(setLineItemsSpecialOrderUnit, "LineItemsSpecialOrderUnit");

            if (setLineItemsSpecialOrderUnit.Tables[0].Rows.Count > 0)
            {
                bUpdate = true;
                drLineItemsSpecialOrderUnit = setLineItemsSpecialOrderUnit.Tables[0].Rows[0];
            }
            else
            {
                drLineItemsSpecialOrderUnit = setLineItemsSpecialOrderUnit.Tables[0].NewRow();
                drLineItemsSpecialOrderUnit["LineItemID"] = lineItemID;
                bUpdate = false;
            }

            // The changes document is trimmed before the length test, so a whitespace-only
            // document is stored as NULL. The internal notes below use IsNullOrEmpty, so
            // whitespace-only notes are still stored.
            if (oLI.SpecialOrderChangesDocument != null && oLI.SpecialOrderChangesDocument.Trim().Length > 0)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderChangesDocumentComp"] = Zip.ZipData(oLI.SpecialOrderChangesDocument);
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderChangesDocumentComp"] = DBNull.Value;
            }

            if (!string.IsNullOrEmpty(oLI.SpecialOrderChangesInternalNotes))
            {
                drLineItemsSpecialOrderUnit["SpecialOrderChangesInternalNotesComp"] = Zip.ZipData(oLI.SpecialOrderChangesInternalNotes);
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderChangesInternalNotesComp"] = DBNull.Value;
            }

            // Convert.ToInt32 stores this value as an integer: a boolean true becomes 1, and an
            // enum value its underlying number.
            drLineItemsSpecialOrderUnit["SpecialOrderApproval"] = Convert.ToInt32(oLI.SpecialOrderApproval);

            // DateTime.MinValue marks "no date" here and is written as NULL rather than as a date.
            // The same rule holds for the other date columns below.
            if (oLI.SpecialOrderExpireDate != System.DateTime.MinValue)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderExpireDate"] = oLI.SpecialOrderExpireDate;
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderExpireDate"] = DBNull.Value;
            }

            drLineItemsSpecialOrderUnit["SpecialOrderCanCopy"] = Convert.ToInt32(oLI.SpecialOrderCanCopy);

            if (oLI.SpecialOrderIntegrationData != null && oLI.SpecialOrderIntegrationData.Length > 0)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderIntegrationDataComp"] = Zip.ZipData(oLI.SpecialOrderIntegrationData);
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderIntegrationDataComp"] = DBNull.Value;
            }

            // The native drawing bytes are stored as given, unlike the neighbouring fields that
            // pass through Zip.ZipData.
            if (oLI.SpecialUnitDrawingNative != null && oLI.SpecialUnitDrawingNative.Length > 0)
            {
                drLineItemsSpecialOrderUnit["SpecialUnitDrawingComp"] = oLI.SpecialUnitDrawingNative;
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialUnitDrawingComp"] = DBNull.Value;
            }

            if (oLI.SpecialOrderBOM != null && oLI.SpecialOrderBOM.Length > 0)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderBOMComp"] = Zip.ZipData(oLI.SpecialOrderBOM);
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderBOMComp"] = DBNull.Value;
            }

            if (oLI.SpecialOrderRouting != null && oLI.SpecialOrderRouting.Length > 0)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderRoutingComp"] = Zip.ZipData(oLI.SpecialOrderRouting);
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderRoutingComp"] = DBNull.Value;
            }

            if (oLI.SpecialOrderApprovalDate != System.DateTime.MinValue)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderApprovalDate"] = oLI.SpecialOrderApprovalDate;
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderApprovalDate"] = DBNull.Value;
            }

            drLineItemsSpecialOrderUnit["SpecialUnitPricingSet"] = Convert.ToInt32(oLI.SpecialUnitPricingSet);

            if (oLI.SpecialOrderEmailSent != System.DateTime.MinValue)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderEmailSent"] = oLI.SpecialOrderEmailSent;
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderEmailSent"] = DBNull.Value;
            }

            drLineItemsSpecialOrderUnit["SpecialOrderOpened"] = Convert.ToInt32(oLI.SpecialOrderOpened);

            if (oLI.SpecialOrderChangesNotApproved != null && oLI.SpecialOrderChangesNotApproved.Length > 0)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderChangesNotApproved"] = Zip.ZipData(oLI.SpecialOrderChangesNotApproved);
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderChangesNotApproved"] = DBNull.Value;
            }

            drLineItemsSpecialOrderUnit["SpecialUnitDrawingSet"] = Convert.ToInt32(oLI.SpecialUnitDrawingSet);
            

            if (oLI.SpecialOrderAttachementFileName != null && oLI.SpecialOrderAttachementFileName.Length > 0)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderAttachmentFileName"] = oLI.SpecialOrderAttachementFileName;
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderAttachmentFileName"] = DBNull.Value;
            }

            // The attachment bytes are stored as given, and an empty array is treated the same as
            // null and written as NULL.
            if (oLI.SpecialOrderAttachmentData != null && oLI.SpecialOrderAttachmentData.Length > 0)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderAttachmentData"] = oLI.SpecialOrderAttachmentData;
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderAttachmentData"] = DBNull.Value;
            }

            if (oLI.SpecialOrderDate != System.DateTime.MinValue)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderDate"] = oLI.SpecialOrderDate;
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderDate"] = DBNull.Value;
            }

            drLineItemsSpecialOrderUnit["SpecialOrderWorkStatus"] = Convert.ToInt32(oLI.SpecialOrderWorkStatus);

            drLineItemsSpecialOrderUnit["SpecialOrderSchedulingType"] = Convert.ToInt32(oLI.SpecialOrderSchedulingType);

            drLineItemsSpecialOrderUnit["SpecialOrderQuantityReapproval"] = Convert.ToInt32(oLI.SpecialOrderQuantityReapproval);

            if (oLI.SpecialOrderExtraFieldsXml != null && oLI.SpecialOrderExtraFieldsXml.Length > 0)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderExtraFieldsXmlComp"] = Zip.ZipData(oLI.SpecialOrderExtraFieldsXml);
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderExtraFieldsXmlComp"] = DBNull.Value;
            }

            drLineItemsSpecialOrderUnit["SpecialOrderProcessComplete"] = Convert.ToInt32(oLI.SpecialOrderProcessComplete);

            drLineItemsSpecialOrderUnit["SpecialOrderStatusIDOriginal"] = Convert.ToInt32(oLI.SpecialOrderStatusIDOriginal);

            if (oLI.SpecialOrderCustomField1 != null && oLI.SpecialOrderCustomField1.Length > 0)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderCustomField1"] = oLI.SpecialOrderCustomField1;
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderCustomField1"] = DBNull.Value;
            }

            // Values longer than 50 characters are cut to their first 50, so a 60-character entry
            // keeps only characters 0 to 49. Custom field 1 has no such limit here.
            if (oLI.SpecialOrderCustomField2 != null && oLI.SpecialOrderCustomField2.Length > 0)
            {
                if (oLI.SpecialOrderCustomField2.Length <= 50)
                {
                    drLineItemsSpecialOrderUnit["SpecialOrderCustomField2"] = oLI.SpecialOrderCustomField2;
                }
                else
                {
                    drLineItemsSpecialOrderUnit["SpecialOrderCustomField2"] = oLI.SpecialOrderCustomField2.Substring(0, 50);
                }
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderCustomField2"] = DBNull.Value;
            }

            // This column and the ones after it are written without empty checks, so whatever the
            // properties hold, including their defaults, goes straight into the row.
            drLineItemsSpecialOrderUnit["SpecialOrderStatusID"] = oLI.SpecialOrderStatusID;

            // Convert.ToBoolean stores this one as a boolean rather than as the integer used for
            // the other flags.
            drLineItemsSpecialOrderUnit["OnceSpecialOrderApproved"] = Convert.ToBoolean(oLI.OnceSpecialOrderApproved);

            drLineItemsSpecialOrderUnit["SpecialOrderGlass"] = oLI.SpecialOrderGlass;

            drLineItemsSpecialOrderUnit["SpecialOrderGrilles"] = oLI.SpecialOrderGrilles;

            drLineItemsSpecialOrderUnit["SpecialOrderAccessory"] = oLI.SpecialOrderAccessory;

            drLineItemsSpecialOrderUnit["SpecialOrderOther"] = oLI.SpecialOrderOther;

            drLineItemsSpecialOrderUnit["SpecialOrderSize"] = oLI.SpecialOrderSize;

            drLineItemsSpecialOrderUnit["SpecialOrderWoodType"] = oLI.SpecialOrderWoodType;

            // Only a null lead time becomes DBNull; any other value, including zero, is stored.
            if (oLI.SpecialOrderLeadTime != null)
            {
                drLineItemsSpecialOrderUnit["SpecialOrderLeadTime"] = oLI.SpecialOrderLeadTime;
            }
            else
            {
                drLineItemsSpecialOrderUnit["SpecialOrderLeadTime"] = DBNull.Value;
            }

            // As in the other upserts, a new row must be added before Update or nothing is
            // inserted.
            if (bUpdate == false)
            {
                setLineItemsSpecialOrderUnit.Tables[0].Rows.Add(drLineItemsSpecialOrderUnit);
            }
            adLineItemsSpecialOrderUnit.Update(setLineItemsSpecialOrderUnit, "LineItemsSpecialOrderUnit");
        }

        /// <summary>
        /// Upserts the drawing image row for a line item. The image is encoded as PNG, passed
        /// through Zip.ZipData and stored along with quoteLastModified.
        /// </summary>
        private void SaveLineItemsUnitDrawingImage(
            clsLineItem oLI,
            SqlConnection pplusConn,
            Guid lineItemID,
            DateTime quoteLastModified)
        {
            SqlDataAdapter adLineItemsUnitDrawingImage;
            DataSet setLineItemsUnitDrawingImage;
            DataRow drLineItemsUnitDrawingImage;
            string sqlString;
            bool bUpdate = false;

            sqlString = "Select ID, LineItemID, UnitDrawingImage, QuoteLastModified"
                + " from LineItemsUnitDrawingImage where LineItemID = @LineItemID";

            SqlCommand cmd = new SqlCommand(sqlString, pplusConn);
            SqlParameter param = new SqlParameter("@LineItemID", SqlDbType.UniqueIdentifier);
            param.Value = lineItemID;
            cmd.Parameters.Add(param);
            cmd.CommandTimeout = CommandTimeOut;
            cmd.CommandType = CommandType.Text;
            adLineItemsUnitDrawingImage = new SqlDataAdapter(cmd);
            setLineItemsUnitDrawingImage = new DataSet();
            SqlCommandBuilder builder = new SqlCommandBuilder(adLineItemsUnitDrawingImage);
            adLineItemsUnitDrawingImage.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            adLineItemsUnitDrawingImage.Fill(setLineItemsUnitDrawingImage, "LineItemsUnitDrawingImage");
            if (setLineItemsUnitDrawingImage.Tables[0].Rows.Count > 0)
            {
                bUpdate = true;
                drLineItemsUnitDrawingImage = setLineItemsUnitDrawingImage.Tables[0].Rows[0];
            }
            else
            {
                drLineItemsUnitDrawingImage = setLineItemsUnitDrawingImage.Tables[0].NewRow();
                drLineItemsUnitDrawingImage["LineItemID"] = lineItemID;
                bUpdate = false;
            }

            // With no image, the UnitDrawingImage column is not touched. An existing row keeps its
            // stored image, and a new row gets no image value while QuoteLastModified is still
            // written.
            if (oLI.GetImage() != null)
            {
                var ms = new MemoryStream();
                oLI.GetImage().Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                var bImage = new byte[ms.Length];
                // Saving the image leaves the stream position at its end. Resetting it to 0 lets
                // Read copy the whole PNG into bImage; without the reset, Read would return no
                // bytes.
                ms.Position = 0;
                ms.Read(bImage, 0, (int)ms.Length);
                drLineItemsUnitDrawingImage["UnitDrawingImage"] = Zip.ZipData(bImage);
            }
            drLineItemsUnitDrawingImage["QuoteLastModified"] = quoteLastModified;

            if (bUpdate == false)
            {
                setLineItemsUnitDrawingImage.Tables[0].Rows.Add(drLineItemsUnitDrawingImage);
            }
            adLineItemsUnitDrawingImage.Update(setLineItemsUnitDrawingImage, "LineItemsUnitDrawingImage");
        }

        /// <summary>
        /// Sends the notes, as Zip.ZipData output, to a stored procedure on the caller's
        /// connection. Unlike the table upserts, any insert-or-update choice is left to that
        /// procedure.
        /// </summary>
        private void SaveLineItemsNotes(string Notes, System.Guid lineItemID, SqlConnection pplusConn)
        {
            SqlCommand sCmd = new SqlCommand("dbo.SaveLineItemsNotes", pplusConn);
            sCmd.CommandType = CommandType.StoredProcedure;
            sCmd.Parameters.AddWithValue("@LineItemID", lineItemID);
            sCmd.Parameters.AddWithValue("@Notes", ZALDETIA.CommonLibrary.Zip.ZipData(Notes));
            sCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Builds the attribute display data only when the line item master has at least one menu
        /// configurator. It then writes that data's serialization, passed through Zip.ZipData, as
        /// the history for the hash code and check digit stored on oIM. With no menu configurator,
        /// nothing is sent.
        /// </summary>
        private void AddAttributeHistoryXMLToUnitConfigHash(clsLineItemMaster oIM, SqlConnection pplusConn)
        {
            AttributeDisplayData ad = null;
            if (oIM.ConfiguratorTypeCount(ConfiguratorTypes.MenuConfigurator) > 0)
            {
                ad = new AttributeDisplayData(oIM, oIM.GetConfiguratorID(ConfiguratorTypes.MenuConfigurator), false, false);
            }

            if (ad != null)
            {
                // save new history...
                SqlCommand sCmd = new SqlCommand("UpdateAttributeHistoryXMLHash", pplusConn);
                sCmd.CommandTimeout = CommandTimeOut;
                sCmd.CommandType = CommandType.StoredProcedure;
                sCmd.Parameters.AddWithValue("@HashCode", oIM.UnitConfigurationHashCode);
                sCmd.Parameters.AddWithValue("@checksum", oIM.UnitConfigurationHashCheckDigit);
                sCmd.Parameters.AddWithValue("@UnitConfigurationHistory", ZALDETIA.CommonLibrary.Zip.ZipData(ad.GetSerialization(true)));
                sCmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Makes sure the shared unit-configuration hash entry for lim is in the database. An empty
        /// hash returns at once. A configuration that is not loaded only gets
        /// UpdateUnitConfigHashDate. A loaded configuration either inserts a new entry when the
        /// hash is missing, or updates the date and fills in absent attribute history when the
        /// entry exists.
        /// </summary>
        private void SaveUnitConfigHash(clsLineItemMaster lim, SqlConnection conn, string oldHashCode, int oldCheckSum)
        {
            if (string.IsNullOrEmpty(lim.UnitConfigurationHashCode))
            {
                // Hash is empty, so is LineItemXML (which includes hash)
                // We can assume that no page on the site has loaded the configuration, entered
                // the configurator without loading a unit, and then exited without doing something
                // that would re-instantiate the hash code.
                // Said another way, an empty hash means that the line item object has not been put in
                // the state that many handlers expect (eg, loaded configuration)
                return;
            }

            // use locking in the host to prevent the scenario where two sessions try to save the same hash value
            // at the same time, neither session finds the hash value, then both session attempt to insert
            // the same hash value...resulting in a PK exception
            lock (m_oUnitConfigHashLock)
            {
                // When the configuration is not loaded, only UpdateUnitConfigHashDate runs for the
                // current hash, skipping the existence check, any insert and any attribute
                // history.
                if (lim.IsUnitConfigurationLoaded == false)
                {
                    RemoteDataAccessSQLStatic.UpdateUnitConfigHashDate(lim.UnitConfigurationHashCode, lim.UnitConfigurationHashCheckDigit, conn, CommandTimeOut);
                    return;
                }

                // Current logic is to not update or delete old hash as such a notion is very complicated (and therefore error prone and undesirable)
                if (RemoteDataAccessSQLStatic.UnitHashExists(lim.UnitConfigurationHashCode, lim.UnitConfigurationHashCheckDigit, false, conn, CommandTimeOut) == false)
                {
                    var unitConfigXML = lim.UnitConfigurationNative;
                    byte[] attrHistoryXML = null;
                    // Attribute history is built only when a menu configurator exists; otherwise
                    // null is passed to AddUnitConfigHash.
                    if (lim.ConfiguratorTypeCount(ConfiguratorTypes.MenuConfigurator) > 0)
                    {
                        var ad = new AttributeDisplayData(lim, lim.GetConfiguratorID(ConfiguratorTypes.MenuConfigurator), false, false);
                        attrHistoryXML = ZALDETIA.CommonLibrary.Zip.ZipData(ad.GetSerialization(true));
                    }

                    // oldHashCode and oldCheckSum are used only by this insert; the other branches
                    // ignore them.
                    RemoteDataAccessSQLStatic.AddUnitConfigHash(lim.UnitConfigurationHashCode, lim.UnitConfigurationHashCheckDigit, unitConfigXML, attrHistoryXML, conn, CommandTimeOut, oldHashCode, oldCheckSum);
                }
                else
                {
                    RemoteDataAccessSQLStatic.UpdateUnitConfigHashDate(lim.UnitConfigurationHashCode, lim.UnitConfigurationHashCheckDigit, conn, CommandTimeOut);

                    // if the hash already exists, it is OK to add the attribute XML to the table
                    if (lim.ConfiguratorTypeCount(ConfiguratorTypes.MenuConfigurator) > 0 && UnitHashAttributeXMLExists(lim.UnitConfigurationHashCode, lim.UnitConfigurationHashCheckDigit, conn) == false)
                    {
                        AddAttributeHistoryXMLToUnitConfigHash(lim, conn);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one attribute history value through the GetAttributeHistoryXML procedure and
        /// returns its Zip.UnZipData result. It returns string.Empty when both keys are empty, when
        /// no row comes back, or when the first column is NULL or zero-length.
        /// </summary>
        private string LoadAttributeHistoryXML(
            Guid lineitemMasterID,
            string hashCode,
            int checkDigit,
            SqlConnection pplusConn)
        {
            if (string.IsNullOrEmpty(hashCode) && lineitemMasterID == Guid.Empty)
            {
                return string.Empty;
            }

            string attributeXML = string.Empty;
            using (var command = new SqlCommand("GetAttributeHistoryXML", pplusConn))
            {
                command.CommandTimeout = CommandTimeOut;
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@LineitemMasterID", lineitemMasterID);
                command.Parameters.AddWithValue("@CheckDigit", checkDigit);
                // A null hash code is sent as an empty string, because an ADO.NET parameter whose
                // value is null counts as not supplied.
                command.Parameters.AddWithValue("@HashCode", hashCode ?? string.Empty);

                using (var dr = command.ExecuteReader())
                {
                    // Only the first column of the first row is read; any further rows are
                    // ignored.
                    if (dr.Read() && dr.IsDBNull(0) == false)
                    {
                        byte[] zipXml = (byte[])dr[0];
                        if (zipXml != null && zipXml.Length > 0)
                        {
                            attributeXML = ZALDETIA.CommonLibrary.Zip.UnZipData(zipXml);
                        }
                    }
                }
            }

            return attributeXML;
        }

        /// <summary>
        /// Gathers the attribute history before and after a hash change, leaving null for each side
        /// that is unavailable. Both outputs stay null unless oldUnitConfigHashCode is non-null and
        /// either the code or the check digit differs. For example, an old check digit of 3 against
        /// a new one of 4 with the same code loads both sides, while an equal code and digit loads
        /// nothing.
        /// </summary>
        private void LoadOldAndNewAttributeHistoryXML(clsLineItemMaster lim, string oldUnitConfigHashCode, int oldUnitConfigChecksum, out string oldAttributeXML, out string newAttributeXML, SqlConnection conn)
        {
            newAttributeXML = null;
            oldAttributeXML = null;
            // If hash changed, then we need to get the new attribute history XML
            if (oldUnitConfigHashCode != null
                && (lim.UnitConfigurationHashCode != oldUnitConfigHashCode || lim.UnitConfigurationHashCheckDigit != oldUnitConfigChecksum))
            {
                // The new side comes from memory when the configuration is loaded, and only if a
                // menu configurator exists. Otherwise it comes from the database by hash when
                // m_bUseUnitConfigHashing is set. Failing both, the method throws, since it has no
                // other source for it.
                if (lim.IsUnitConfigurationLoaded)
                {
                    // Get the locally loaded attribute history
                    if (lim.ConfiguratorTypeCount(ConfiguratorTypes.MenuConfigurator) > 0)
                    {
                        AttributeDisplayData ad = new AttributeDisplayData(lim, lim.GetConfiguratorID(ConfiguratorTypes.MenuConfigurator), false, false);
                        newAttributeXML = ad.GetSerialization(true);
                    }
                }
                else if (m_bUseUnitConfigHashing)
                {
                    // Get the new attribute history from the DB
                    string loadedXML = this.LoadAttributeHistoryXML(Guid.Empty, lim.UnitConfigurationHashCode, lim.UnitConfigurationHashCheckDigit, conn);
                    if (loadedXML.Length > 0)
                    {
                        newAttributeXML = loadedXML;
                    }
                }
                else
                {
                    throw new Exception("LOGIC ERROR - the configuration is not loaded, and it cannot be loaded from the DB. This might mean that the HASH has been manually deleted from the database!");
                }
                // Get the old attribute history from the DB
                string oldXML = this.LoadAttributeHistoryXML(lim.LineItemMasterID, oldUnitConfigHashCode, oldUnitConfigChecksum, conn);
                if (oldXML.Length > 0)
                {
                    oldAttributeXML = oldXML;
                }
            }
        }

        /// <summary>
        /// this will be a key function, it loads up the Hashed items
        /// </summary>
        /// <param name="hashCode"></param>
        /// <param name="checkDigit"></param>
        /// <returns></returns>
        public override byte[] LoadUnitConfigHash(string hashCode, int checkDigit)
        {
            byte[] unitConfigXML;
            using (var pplusConn = GetSqlConnection())
            {
                unitConfigXML = RemoteDataAccessSQLStatic.LoadUnitConfigHash(hashCode, checkDigit, pplusConn, CommandTimeOut);
            }
            return unitConfigXML;
        }

        /// <summary>
        /// Private counterpart for drawing hashes, with the same one-connection-per-call pattern.
        /// </summary>
        private byte[] LoadUnitDrawingHash(string hashCode, int checkDigit)
        {
            byte[] returnArray;
            using (var pplusConn = GetSqlConnection())
            {
                returnArray = RemoteDataAccessSQLStatic.LoadUnitDrawingHash(hashCode, checkDigit, pplusConn, CommandTimeOut);
            }
            return returnArray;
        }

        /// <summary>
        /// IDs 0 and 1 are built straight from the ClientNoteTypes enum with its member name as
        /// Name, so ID 1 yields ((ClientNoteTypes)1).ToString(). Any other ID costs a database
        /// read.
        /// </summary>
        private ClientNoteType GetClientNoteType(int ID)
        {
            // this simple enumeration can be created w/o a load, so we'll do that.
            if ((ID == 0) || (ID == 1))
            {
                return new ClientNoteType(ID, ((ClientNoteTypes)ID).ToString(), ((ClientNoteTypes)ID));
            }
            else
            {
                return LoadClientNoteType(ID);
            }
        }

        /// <summary>
        /// Given a key (the NoteTypeID), return the client note
        /// </summary>
        /// <param name="ID">the ID</param>
        /// <returns>a ClientNote with the info</returns>
        private ClientNoteType LoadClientNoteType(int ID)
        {
            // If no row matches the ID, this default-constructed object is returned unchanged
            // rather than null, so a null check cannot detect a missing type.
            var returnValue = new ClientNoteType();

            using (var pplusConnection = GetSqlConnection())
            {
                using (var selectCommand = new SqlCommand("Select ID, Name, NoteType from ClientNoteTypes where ID = @ID", pplusConnection))
                {
                    selectCommand.CommandTimeout = CommandTimeOut;
                    selectCommand.CommandType = CommandType.Text;
                    selectCommand.Parameters.AddWithValue("@ID", ID);

                    using (var dataReader = selectCommand.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            // GetString and GetInt32 throw when the column holds NULL, so a
                            // matching ClientNoteTypes row needs Name and NoteType filled in.
                            returnValue.ID = dataReader.GetInt32(0);
                            returnValue.Name = dataReader.GetString(1);
                            returnValue.NoteType = (ClientNoteTypes)dataReader.GetInt32(2);
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Opens its own connection and returns what the static UnitHashExists reports, passing
        /// checkAttributeXML through unchanged.
        /// </summary>
        public override bool UnitHashExists(string hashCode, int checkDigit, bool checkAttributeXML)
        {
            using (var pplusConn = GetSqlConnection())
            {
                return RemoteDataAccessSQLStatic.UnitHashExists(hashCode, checkDigit, checkAttributeXML, pplusConn, CommandTimeOut);
            }
        }

        public override bool UnitHashAttributeXMLExists(
            string hashCode,
            int checkDigit)
        {
            var data = false;

            // This overload opens its connection from sDataBaseLocation itself instead of using
            // GetSqlConnection, then delegates to the private overload below.
            using (var pplusConn = new SqlConnection())
            {
                pplusConn.ConnectionString = sDataBaseLocation;
                pplusConn.Open();

                data = UnitHashAttributeXMLExists(
                    hashCode, 
                    checkDigit, 
                    pplusConn);
            }

            return data;
        }

        public override bool UnitDrawingHashExists(string hashCode, int checkDigit)
        {
            using (var pplusConn = GetSqlConnection())
            {
                return RemoteDataAccessSQLStatic.UnitDrawingHashExists(hashCode, checkDigit, pplusConn, CommandTimeOut);
            }
        }

        /// <summary>
        /// Treats the hash as having attribute history when the UnitHashAttributeXMLExists
        /// procedure returns at least one row. The row's contents are not examined, and the command
        /// runs on the caller's connection.
        /// </summary>
        private bool UnitHashAttributeXMLExists(
            string hashCode,
            int checkDigit,
            SqlConnection pplusConn)
        {
            var exists = false;

            var command = new SqlCommand("UnitHashAttributeXMLExists", pplusConn);
            command.CommandTimeout = CommandTimeOut;
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@CheckSum", checkDigit);
            command.Parameters.AddWithValue("@HashCode", hashCode);

            var reader = command.ExecuteReader();

            if (reader.Read())
            {
                exists = true;
            }

            reader.Close();

            return exists;
        }
        #endregion

    }
}
