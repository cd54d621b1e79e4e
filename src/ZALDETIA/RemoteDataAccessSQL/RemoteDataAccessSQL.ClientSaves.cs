/*
 * Saves client ship addresses, client and ship-address discounts, and client contacts to SQL
 * Server. It also reads PK version rows, user/group/client security XML and project question
 * configuration. The discount saves load the target row by key into a DataSet, let a
 * SqlCommandBuilder generate the insert or update, and write it back with da.Update; the
 * ship-address save loads its adapter the same way. Once the rows are saved, each save checks its
 * data-sync flag on m_oAppConfig and, when it is set, sends the change to the ERP side as an
 * outbound message. Several readers and writers serialise on m_oLockObject, and SaveClientShipping
 * hands its open connection to SaveClientContacts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using System.Data.SqlClient;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.SeparationMode;
using ZALDETIA.IDataAccess;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.WebServicesCommon;
using ZALDETIA.UpdatePKBusinessLogic;


namespace ZALDETIA.RemoteDataAccessSQL
{
	public partial class RemoteDataAccessSQL : ZALDETIA.IDataAccess.ARemoteDataAccessSQL
	{

		#region ClientData Methods

        /// <summary>
        /// Inserts or updates the ClientsShipAddresses row whose ID is updateClients.ID. It then
        /// saves the address's contacts on the same connection and, only if neither step threw,
        /// sends the address to the ERP sync when SyncClientDataToERP is on. Optional strings are
        /// stored as NULL when null or empty, so an empty field clears the column instead of
        /// writing "".
        /// </summary>
        public override void SaveClientShipping(ClientShipData updateClients)
        {
            // This one connection serves the adapter and SaveClientContacts. It must stay usable
            // after da.Update and is disposed only in the finally block, so an exception anywhere
            // skips the ERP send below.
            SqlConnection pplusConn = GetSqlConnection();
            try
            {
                SqlDataAdapter da = new SqlDataAdapter(
                    "Select * from ClientsShipAddresses where ID = '" + updateClients.ID + "'",
                    pplusConn);
                
                // CommandTimeOut applies only to the select; the commands the builder generates
                // for Update are separate objects.
                da.SelectCommand.CommandTimeout = CommandTimeOut;
                da.SelectCommand.CommandType = CommandType.Text;

                DataSet ds = new DataSet();
                // The builder derives INSERT and UPDATE statements from the select text when
                // Update runs. It needs the table's primary key, which is why AddWithKey is set
                // before Fill loads the schema.
                SqlCommandBuilder cb = new SqlCommandBuilder(da);
                da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

                // Only the first row returned for this ID is used below; a new table with no rows
                // means the address does not exist yet.
                da.Fill(ds, "ClientsShipAddresses");

                DataRow r;
                bool bExists = false;

                // An existing row is edited in place, so Update issues an UPDATE. Otherwise a
                // detached new row gets the ID and must be added to the table later, or Update
                // would ignore it.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    r = ds.Tables[0].Rows[0];
                    bExists = true;
                }
                else
                {
                    r = ds.Tables[0].NewRow();
                    r["ID"] = updateClients.ID;
                    bExists = false;
                }

                // ClientID is written unconditionally, so an existing address can be moved to
                // another client by this save.
                r["ClientID"] = updateClients.ClientID;
                
                // Example: Name null or "" gives NULL. Name " " is not empty and is stored as a
                // single space, because this test does not trim.
                if (updateClients.Name != null && updateClients.Name.Length > 0)
                    r["Name"] = updateClients.Name;
                else
                    r["Name"] = DBNull.Value;

                if (updateClients.County != null && updateClients.County.Length > 0)
                    r["County"] = updateClients.County;
                else
                    r["County"] = DBNull.Value;

                if (updateClients.Address1 != null && updateClients.Address1.Length > 0)
                    r["Address1"] = updateClients.Address1;
                else
                    r["Address1"] = DBNull.Value;
                if (updateClients.Address2 != null && updateClients.Address2.Length > 0)
                    r["Address2"] = updateClients.Address2;
                else
                    r["Address2"] = DBNull.Value;
                if (updateClients.Address3 != null && updateClients.Address3.Length > 0)
                    r["Address3"] = updateClients.Address3;
                else
                    r["Address3"] = DBNull.Value;
                if (updateClients.City != null && updateClients.City.Length > 0)
                    r["City"] = updateClients.City;
                else
                    r["City"] = DBNull.Value;
                if (updateClients.State != null && updateClients.State.Length > 0)
                    r["State"] = updateClients.State;
                else
                    r["State"] = DBNull.Value;
                if (updateClients.Zip != null && updateClients.Zip.Length > 0)
                    r["Zip"] = updateClients.Zip;
                else
                    r["Zip"] = DBNull.Value;
                if (updateClients.Country != null && updateClients.Country.Length > 0)
                    r["Country"] = updateClients.Country;
                else
                    r["Country"] = DBNull.Value;

                if (updateClients.Phone != null && updateClients.Phone.Length > 0)
                    r["Phone"] = updateClients.Phone;
                else
                    r["Phone"] = DBNull.Value;
                if (updateClients.MobilePhone != null && updateClients.MobilePhone.Length > 0)
                    r["MobilePhone"] = updateClients.MobilePhone;
                else
                    r["MobilePhone"] = DBNull.Value;
                if (updateClients.Fax != null && updateClients.Fax.Length > 0)
                    r["Fax"] = updateClients.Fax;
                else
                    r["Fax"] = DBNull.Value;

                if (updateClients.IntegrationID != null && updateClients.IntegrationID.Length > 0)
                    r["IntegrationID"] = updateClients.IntegrationID;
                else
                    r["IntegrationID"] = DBNull.Value;
                // -1 marks "no tax" and becomes NULL; every other value, including 0, is stored as
                // given.
                if (updateClients.Tax1 != -1)
                    r["Tax1"] = updateClients.Tax1;
                else
                    r["Tax1"] = DBNull.Value;

                if (updateClients.Tax2 != -1)
                    r["Tax2"] = updateClients.Tax2;
                else
                    r["Tax2"] = DBNull.Value;

                if (updateClients.ExtraData != null && updateClients.ExtraData.Length > 0)
                    r["ExtraData"] = updateClients.ExtraData;
                else
                    r["ExtraData"] = DBNull.Value;
                    
                if (updateClients.Comment != null && updateClients.Comment.Length > 0)
                    r["Comment"] = updateClients.Comment;
                else
                    r["Comment"] = DBNull.Value;

                //Add the Shipping Zone field
                if (updateClients.ShipZone != null && updateClients.ShipZone.Length > 0)
                {
                    r["ShipZone"] = updateClients.ShipZone;
                }
                else
                {
                    r["ShipZone"] = DBNull.Value;
                }

                // ShipLeadTime, like TwoStep below, is always written with no NULL mapping.
                r["ShipLeadTime"] = updateClients.ShipLeadTime;

                //Route Code and Drop Number
                if (updateClients.RouteCode != null && updateClients.RouteCode.Trim().Length > 0)
                {
                    // Unlike the fields above, this test trims first, so "   " becomes NULL. A
                    // non-blank value is stored untrimmed, for example " R1 " keeps its spaces;
                    // DropNumber follows the same rule.
                    r["RouteCode"] = updateClients.RouteCode;
                }
                else
                {
                    r["RouteCode"] = DBNull.Value;
                }

                if (updateClients.DropNumber != null && updateClients.DropNumber.Trim().Length > 0)
                {
                    r["DropNumber"] = updateClients.DropNumber;
                }
                else
                {
                    r["DropNumber"] = DBNull.Value;
                }

                // Guid.Empty means no branch and is stored as NULL rather than as an all-zero key.
                if (updateClients.ShippingBranchID != Guid.Empty)
                {
                    r["ShippingBranchID"] = updateClients.ShippingBranchID;
                }
                else
                {
                    r["ShippingBranchID"] = DBNull.Value;
                }
                
                // The ShippingMethodID property is written to the DefaultShippingMethodID column.
                if (updateClients.ShippingMethodID != Guid.Empty)
                {
                    r["DefaultShippingMethodID"] = updateClients.ShippingMethodID;
                }
                else
                {
                    r["DefaultShippingMethodID"] = DBNull.Value;
                }

                // Only positive codes are stored; 0 and negative values become NULL.
                if (updateClients.ClientTaxCodeID > 0)
                {
                    r["ClientTaxCodeID"] = updateClients.ClientTaxCodeID;
                }
                else
                {
                    r["ClientTaxCodeID"] = DBNull.Value;
                }

                if (updateClients.ClientTaxCodeID > 0)
                {
                    r["PriceAdjustmentPct"] = updateClients.PriceAdjustmentFactor;
                }
                else
                {
                    r["PriceAdjustmentPct"] = DBNull.Value;
                }
                
                r["TwoStep"] = updateClients.TwoStep;

                // Email uses the same null-or-empty rule as the other strings, written with
                // String.IsNullOrEmpty.
                if (!String.IsNullOrEmpty(updateClients.Email))
                {
                    r["Email"] = updateClients.Email;
                }
                else
                {
                    r["Email"] = DBNull.Value;
                }

                // i runs from 1 to 4 and maps ExtraFields[i - 1] to column ExtraField{i}; for
                // example, i = 1 reads ExtraFields[0] into ExtraField1. ExtraFields therefore
                // needs at least four entries, or the indexer throws before any row is written.
                for (int i = 1; i < 5; ++i)
                {
                    if (!String.IsNullOrEmpty(updateClients.ExtraFields[i - 1]))
                    {
                        r["ExtraField" + i] = updateClients.ExtraFields[i - 1];
                    }
                    else
                    {
                        r["ExtraField" + i] = DBNull.Value;
                    }
                }

                // Adding the new row marks it Added, so Update inserts it; a loaded row is already
                // Modified and is updated.
                if (!bExists)
                {
                    ds.Tables[0].Rows.Add(r);
                }

                // The address row is committed before contacts are saved, and the two writes share
                // no transaction here. A failure in SaveClientContacts leaves the address saved.
                da.Update(ds, "ClientsShipAddresses");

                //this method also removes stale contacts
                SaveClientContacts(updateClients.ID, updateClients.ClientContacts, pplusConn, false);

            }
            finally
            {
                if (pplusConn != null)
                    pplusConn.Dispose();
            }

            //See if we are syncing data up to ERP
            if (m_oAppConfig.DataSyncConfiguration.SyncClientDataToERP)
            {
                // Runs after the connection is disposed, and only when both the row and the
                // contacts were saved without an exception.
                SendClientShipAddressUpdate(updateClients);
            }
        }

        public override void UpdateQuoteDirtyBit(Guid QuoteID, LocalQuoteDirtyBit DirtyBit)
        {
            // The LocalQuote is not used on the server.  We are throwing a NotSupportedException here because there is no reason
            // for this function to be called from this object type.  The Server version uses a class which inherits from LocalQuote
            // The funnction which calls UpdateQuoteDirtyBit, SaveQuote, does a test on it's data access class and does not call
            // UpdateQuoteDirtyBit when running on the Server.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Writes a client's discount row. DiscountID is the key the row is found by, and
        /// NewDiscountID is the key written into it. Example: DiscountID A and NewDiscountID B
        /// delete the (client, A) effective dates, then rewrite row (client, A) to carry B. If no
        /// (client, A) row exists, a new row with B is inserted. When the two IDs are equal, only
        /// the percent and preset change.
        /// </summary>
        public override void SaveClientDiscount(Guid ClientID, Guid DiscountID, Guid PresetID, float Discount, Guid NewDiscountID)
        {
            // The connection is opened explicitly because the DELETE below runs before the
            // adapter, and ExecuteNonQuery needs an open connection.
            SqlConnection pplusConn = new SqlConnection();
            try
            {
                pplusConn.ConnectionString = sDataBaseLocation;
                pplusConn.Open();

                // Effective dates belong to the old DiscountID, so they are removed only when the
                // row is about to move to a different discount.
                if (DiscountID != NewDiscountID)
                {
                    //Remove existing effective dates so we don't have orphan rows
                    using (SqlCommand DateCmd = new SqlCommand("DELETE FROM ClientDiscountEffectiveDates WHERE ClientID=@ClientID and DiscountID=@DiscountID", pplusConn))
                    {
                        DateCmd.CommandType = CommandType.Text;
                        DateCmd.Parameters.AddWithValue("@ClientID", ClientID);
                        DateCmd.Parameters.AddWithValue("@DiscountID", DiscountID);
                        DateCmd.ExecuteNonQuery();
                    }
                }

                using (SqlCommand cmd = new SqlCommand("Select * from Discounts2Clients where ClientID = '" + ClientID.ToString() + "' and DiscountID = '" + DiscountID.ToString() + "'", pplusConn))
                {
                    cmd.CommandTimeout = CommandTimeOut;
                    cmd.CommandType = CommandType.Text;

                    // The adapter wraps cmd, so the builder reads the select text from it to
                    // generate the write commands.
                    SqlDataAdapter da = new SqlDataAdapter(cmd);

                    DataSet ds = new DataSet();
                    SqlCommandBuilder cb = new SqlCommandBuilder(da);
                    da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

                    // AddWithKey again supplies the key schema the builder needs for its UPDATE.
                    da.Fill(ds, "Discounts2Clients");


                    DataRow r;

                    bool bExists = false;

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        r = ds.Tables[0].Rows[0];
                        bExists = true;
                    }
                    else
                    {
                        r = ds.Tables[0].NewRow();
                    }

                    // In the update case, the key columns are overwritten too. The generated
                    // UPDATE locates the row by its original values, so the row loaded under
                    // DiscountID is the one changed to NewDiscountID.
                    r["ClientID"] = ClientID;
                    r["DiscountID"] = NewDiscountID;
                    // The float Discount is stored as DiscountPercent with no range check here.
                    r["DiscountPercent"] = Discount;
                    // An empty PresetID clears any existing preset link by writing NULL.
                    if (PresetID != Guid.Empty)
                    {

                        r["PresetDiscountID"] = PresetID;
                    }
                    else
                    {
                        r["PresetDiscountID"] = DBNull.Value;

                    }

                    if (!bExists)
                    {
                        ds.Tables[0].Rows.Add(r);
                    }

                    da.Update(ds, "Discounts2Clients");

                    pplusConn.Close();

                }
            }
            finally
            {
                if (pplusConn != null)
                    pplusConn.Dispose();
            }

            // Sync runs only after a successful save, and only when the configuration exists and
            // the discount sync flag is set.
            if (m_oAppConfig != null && m_oAppConfig.DataSyncConfiguration.SyncDiscountsAndChargesDataToERP)
            {
                // In the outbound message, a missing preset is sent as "" rather than as an empty
                // GUID.
                string sPresetDiscountID = (PresetID != Guid.Empty) ? PresetID.ToString() : "";
                // The message carries the old DiscountID when it is set, and NewDiscountID only
                // when DiscountID is empty. Example: A to B sends A; Empty to N sends N.
                string sDiscountID = (DiscountID != Guid.Empty) ? DiscountID.ToString() : NewDiscountID.ToString();

                // Only ClientID, DiscountID, PresetDiscountID, CreateDate and Discount carry data;
                // the other members are sent as blank strings. CreateDate is the local time of the
                // send.
                var DataList = new
                {
                    ClientID = ClientID,
                    DiscountID = sDiscountID,
                    DiscountType = "",
                    DiscountName = "",
                    Description = "",
                    Location = "",
                    PresetDiscountID = sPresetDiscountID,
                    Value = "",
                    CreateDate = DateTime.Now,
                    LastUpdateTime = "",
                    Deleted = "",
                    Discount = Discount
                };

                // The indented JSON text becomes the message body and is queued keyed by ClientID.
                string sSerializedMessage = Newtonsoft.Json.JsonConvert.SerializeObject(DataList, new Newtonsoft.Json.JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented });

                //Queue the message
                SendUpdateMessage(ApiMessageKeyType.Discounts2Client, ClientID.ToString(), "fenmero/v1/discount2client", sSerializedMessage, "POST");
            }
        }

        /// <summary>
        /// Does the same as SaveClientDiscount for one ship address, keyed by ShipID. The
        /// effective-dates table names its key column ClientShipAddrID, while the discount table
        /// uses ClientShipAddressID.
        /// </summary>
        public override void SaveClientShipAddrDiscount(Guid ShipID, Guid DiscountID, Guid PresetID, float Discount, Guid NewDiscountID)
        {
            SqlConnection pplusConn = new SqlConnection();
            try
            {
                pplusConn.ConnectionString = sDataBaseLocation;
                pplusConn.Open();

                // As in the client version, effective dates under the old DiscountID are removed
                // only when the discount is replaced.
                if (DiscountID != NewDiscountID)
                {
                    //Remove existing effective dates so we don't have orphan rows
                    using (SqlCommand DateCmd = new SqlCommand("DELETE FROM ClientShipAddrDiscountEffectiveDates WHERE ClientShipAddrID=@ClientShipAddrID and DiscountID=@DiscountID", pplusConn))
                    {
                        DateCmd.CommandType = CommandType.Text;
                        DateCmd.Parameters.AddWithValue("@ClientShipAddrID", ShipID);
                        DateCmd.Parameters.AddWithValue("@DiscountID", DiscountID);
                        DateCmd.ExecuteNonQuery();
                    }
                }

                using (SqlCommand cmd = new SqlCommand("Select * from Discounts2ClientsShipAddresses where ClientShipAddressID = '" + ShipID.ToString() + "' and DiscountID = '" + DiscountID.ToString() + "'", pplusConn))
                {
                    cmd.CommandTimeout = CommandTimeOut;
                    cmd.CommandType = CommandType.Text;

                    SqlDataAdapter da = new SqlDataAdapter(cmd);

                    DataSet ds = new DataSet();
                    SqlCommandBuilder cb = new SqlCommandBuilder(da);
                    da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

                    da.Fill(ds, "Discounts2ClientsShipAddresses");


                    DataRow r;

                    bool bExists = false;

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        r = ds.Tables[0].Rows[0];
                        bExists = true;
                    }
                    else
                    {
                        r = ds.Tables[0].NewRow();
                    }

                    // Key columns are rewritten, so a loaded row moves from DiscountID to
                    // NewDiscountID through the builder's UPDATE.
                    r["ClientShipAddressID"] = ShipID;
                    r["DiscountID"] = NewDiscountID;
                    r["DiscountPercent"] = Discount;
                    if (PresetID != Guid.Empty)
                    {

                        r["PresetDiscountID"] = PresetID;
                    }
                    else
                    {
                        r["PresetDiscountID"] = DBNull.Value;

                    }

                    if (!bExists)
                    {
                        ds.Tables[0].Rows.Add(r);
                    }

                    da.Update(ds, "Discounts2ClientsShipAddresses");

                    pplusConn.Close();

                }
            }
            finally
            {
                if (pplusConn != null)
                    pplusConn.Dispose();
            }

            // Sync happens after the connection is released and only when the discount sync flag
            // is on.
            if (m_oAppConfig != null && m_oAppConfig.DataSyncConfiguration.SyncDiscountsAndChargesDataToERP)
            {
                string sPresetDiscountID = (PresetID != Guid.Empty) ? PresetID.ToString() : "";
                // The same fallback as the client version applies: an empty DiscountID sends
                // NewDiscountID instead.
                string sDiscountID = (DiscountID != Guid.Empty) ? DiscountID.ToString() : NewDiscountID.ToString();

                // The ship-address message sends LastUpdateTime as the local time and leaves the
                // company, client and address descriptors blank.
                var DataList = new
                {
                    ClientShipAddrID = ShipID,
                    DiscountId = sDiscountID,
                    Discount = Discount,
                    PresetDiscountID = sPresetDiscountID,
                    LastUpdateTime = DateTime.Now,
                    Deleted = "",
                    Company = "",
                    ClientNumber = "",
                    ShipAddressNumber = "",
                    ShipAddressName = ""
                };

                // This message is queued keyed by the discount ID string, whereas the client
                // version keys by ClientID.
                string sSerializedMessage = Newtonsoft.Json.JsonConvert.SerializeObject(DataList, new Newtonsoft.Json.JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented });

                //Queue the message
                SendUpdateMessage(ApiMessageKeyType.Discounts2ClientsShipAddress, sDiscountID.ToString(), "fenmero/v1/discount2clientsshipaddress", sSerializedMessage, "POST");
            }
        }

        /// <summary>
        /// Save the client contact list to the FENMERO database
        /// </summary>
        /// <param name="gClientID"></param>
        /// <param name="alClientContacts"></param>
        /// <param name="pplusConn"></param>
        /// <param name="bForClient"></param>
        public void SaveClientContacts(Guid gClientID, ClientContactList alClientContacts, SqlConnection pplusConn, bool bForClient)
        {
            // remove stale stuff
            // save any new stuff (or edit existing stuff) to client contacts table
            // remove them if they are stale...
            SqlCommand cmdClientContacts;

            // Collects contacts that exist in the database but are absent from the caller's list;
            // these are sent to the procedure with @Delete set.
            ClientContactList alRemovedClientContacts = new ClientContactList();

            //If we are in the middle of an edit session but refreshed from the db during a server version
            //transition we can have overridden our Contacts collection and lost our new contact.
            //Detect this situation and remove stale contacts...
            ClientContactList refreshedClientContacts = GetClientContacts(gClientID, bForClient);
            // Example: the database holds contacts 5 and 7, and the caller passes 7 and 9. Contact
            // 5 is collected for deletion, and 7 and 9 are both written below with @Delete false.
            // The caller's list indexer returns null when an ID is missing.
            foreach (ClientContact oldcc in refreshedClientContacts)
            {
                if (alClientContacts[oldcc.ClientContactID] == null)
                {
                    alRemovedClientContacts.Add(oldcc);
                }
            }

            // GetVarCharType picks the SqlDbType for the text parameters from the connection
            // string. @Email is fixed to VarChar whatever it returns.
            SqlDbType varcharType = ZALDETIA.ParadigmPlus.DetermineI18NStatus.GetVarCharType(ConnectionString);

            // prepare the sql update for the client contacts
            cmdClientContacts = new SqlCommand("UpdateClientContact", pplusConn);

            // One command object serves every deletion and every save. Parameters are declared
            // once and only their values change per contact.
            cmdClientContacts.CommandTimeout = CommandTimeOut;

            cmdClientContacts.CommandType = CommandType.StoredProcedure;
            // pplusConn must already be open, because ExecuteNonQuery is called on it without
            // opening it.
            cmdClientContacts.Parameters.Add("@ID", SqlDbType.Int);

            cmdClientContacts.Parameters.Add("@Name", varcharType);
            cmdClientContacts.Parameters.Add("@Role", varcharType);
            cmdClientContacts.Parameters.Add("@Fax", varcharType);
            cmdClientContacts.Parameters.Add("@Phone", varcharType);
            cmdClientContacts.Parameters.Add("@MobilePhone", varcharType);

            cmdClientContacts.Parameters.Add("@Email", SqlDbType.VarChar);
            cmdClientContacts.Parameters.Add("@SendAck", SqlDbType.Bit);
            cmdClientContacts.Parameters.Add("@ClientID", SqlDbType.UniqueIdentifier);
            cmdClientContacts.Parameters.Add("@Delete", SqlDbType.Bit);

            //Indicates if this ClientContact is for a Client or a ShipAddress
            cmdClientContacts.Parameters.Add("@ForClient", SqlDbType.Bit);
            // @ForClient is set once because it is the same for every contact in this call;
            // SaveClientShipping passes false for ship-address contacts.
            cmdClientContacts.Parameters["@ForClient"].Value = bForClient;

            // delete removed client contacts
            foreach (ClientContact cc in alRemovedClientContacts)
            {
                // Deleted contacts are sent with their full field values from the refreshed
                // database copy, not only their ID.
                cmdClientContacts.Parameters["@ID"].Value = cc.ClientContactID;
                cmdClientContacts.Parameters["@Name"].Value = cc.Name;
                cmdClientContacts.Parameters["@Role"].Value = cc.Role;
                cmdClientContacts.Parameters["@Fax"].Value = cc.Fax;
                cmdClientContacts.Parameters["@Phone"].Value = cc.Phone;
                cmdClientContacts.Parameters["@MobilePhone"].Value = cc.MobilePhone;
                cmdClientContacts.Parameters["@Email"].Value = cc.Email;
                cmdClientContacts.Parameters["@SendAck"].Value = cc.SendOrderAckToThisFax;
                cmdClientContacts.Parameters["@ClientID"].Value = gClientID;
                cmdClientContacts.Parameters["@Delete"].Value = true;

                // Delete the client contact for this client and/or ship address
                cmdClientContacts.ExecuteNonQuery();
            }

            // Every contact in the caller's list is written, including unchanged ones, so the
            // procedure sees the full current set.
            foreach (ClientContact cc in alClientContacts)
            {
                cmdClientContacts.Parameters["@ID"].Value = cc.ClientContactID;
                cmdClientContacts.Parameters["@Name"].Value = cc.Name;
                cmdClientContacts.Parameters["@Role"].Value = cc.Role;
                cmdClientContacts.Parameters["@Fax"].Value = cc.Fax;
                cmdClientContacts.Parameters["@Phone"].Value = cc.Phone;
                cmdClientContacts.Parameters["@MobilePhone"].Value = cc.MobilePhone;
                cmdClientContacts.Parameters["@Email"].Value = cc.Email;
                cmdClientContacts.Parameters["@SendAck"].Value = cc.SendOrderAckToThisFax;
                cmdClientContacts.Parameters["@ClientID"].Value = gClientID;
                cmdClientContacts.Parameters["@Delete"].Value = false;

                cmdClientContacts.ExecuteNonQuery();
            }
            //Done after updating contacts so that we get the latest data
            if (m_oAppConfig != null && m_oAppConfig.DataSyncConfiguration.SyncClientDataToERP)
            {
                //Delete contact if deleted
                SendClientContactsDelete(alRemovedClientContacts, bForClient, gClientID);
                // The list is re-read after the writes, so the update message carries the rows as
                // the database now holds them. The caller's own list object is left untouched
                // because only the parameter variable is reassigned.
                alClientContacts = GetClientContacts(gClientID, bForClient);

                SendClientContactsUpdate(alClientContacts, bForClient, gClientID);
            }
        }


		#endregion


		#region RuleSource Methods

        /// <summary>
        /// Based on the user retrieve the on-demand XML structure with security parms.  Use the overloaded function to the public function being called.
        /// </summary>
        /// <returns></returns>
        public override string GetUserSecurity()
        {
            // Uses the instance's current gUserID. The connection is disposed by the using block
            // after the private overload has returned its merged string.
            using (SqlConnection pplusConn = GetSqlConnection())
            {
                return GetUserSecurity(pplusConn, gUserID);
            }
        }

        /// <summary>
        /// Based on the user and connection retrieve the on-demand XML structure with security parms.
        /// </summary>
        /// <param name="conn">SqlConnection object</param>
        /// <param name="userID">User's Guid UserID</param>
        /// <returns></returns>
        private string GetUserSecurity(SqlConnection conn, Guid userID)
        {
            // The user XML is read first, but the XMLMerger below receives the group XML as its
            // first argument and the user XML as its second.
            string User_XML_Security;

            // start with the non-client specific security
            User_XML_Security = GetUserSecurityXML(conn, userID);
            // then add the group security
            XMLMerger TheMerger = new XMLMerger(GetGroupSecurityXML(conn, userID), User_XML_Security);
            return TheMerger.MergeXML();
        }

        /// <summary>
        /// Return the VersionID for the specified PK version number. 
        /// The PKVersion parameter = X from: FENMERO_X - VersionID.pk, and FENMERO_X - Force - VersionID.pk.
        /// </summary>
        /// <param name="PKVersion"></param>
        /// <param name="ConfiguratorID"></param>
        /// <returns></returns>
        public override Guid GetPKVersionID(int PKVersion, Guid ConfiguratorID)
        {
            // Stays Guid.Empty when no versions row matches the configurator and PK version
            // number.
            Guid gVersionID = Guid.Empty;

            using (SqlConnection pplusConn = new SqlConnection())
            {
                pplusConn.ConnectionString = sDataBaseLocation;
                pplusConn.Open();

                // NOLOCK reads without taking shared locks, so it can return a row from an
                // uncommitted transaction.
                using (SqlCommand cmd = new SqlCommand("Select VersionID from versions WITH (NOLOCK) where ConfiguratorID = '" + ConfiguratorID.ToString() + "' and PKVersion = " + PKVersion.ToString(), pplusConn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = CommandTimeOut;

                    using (SqlDataReader oReader = cmd.ExecuteReader())
                    {
                        if (oReader.Read())
                        {
                            gVersionID = oReader.GetGuid(0);
                        }

                        oReader.Close();
                        pplusConn.Close();
                        
                    }
                }
            }

            return gVersionID;
        }

        //performance override -- don't include configs, 
        //not needed for checking folder directory creation on client side!
        public override bool CheckForPKVersion(Guid VersionID)
        {
            // Serialises this check with the other methods that lock m_oLockObject, such as
            // UpdateProjectName and LoadProjectQuestionsConfig.
            lock( m_oLockObject)
            {

                // An empty ID is reported as present without querying the database.
                if (VersionID == Guid.Empty) { return true; } //config rel will exist anyway

                bool returnValue = false;
                using (SqlConnection pplusConn = new SqlConnection())
                {
                    pplusConn.ConnectionString = sDataBaseLocation;
                    pplusConn.Open();

                    using (SqlCommand cmd = new SqlCommand("Select VersionID from versions where versionid = '" + VersionID.ToString() + "'", pplusConn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandTimeout = CommandTimeOut;

                        using (SqlDataReader oReader = cmd.ExecuteReader())
                        {
                            // Any returned row sets the result to true; the loop only drains the
                            // reader.
                            while (oReader.Read())
                            {
                                returnValue = true;
                            }
                            oReader.Close();
                            pplusConn.Close();
                            
                            // Returning inside the using blocks still disposes the reader, command
                            // and connection, and the lock is released on exit.
                            return returnValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the major version number for the specified VersionID
        /// </summary>
        /// <param name="VersionID"></param>
        /// <returns></returns>
        public override int GetPKVersionNumber(Guid VersionID)
        {
            // -1 is returned when no versions row has this ID.
            int returnValue = -1;

            using (SqlConnection pplusConn = new SqlConnection())
            {
                pplusConn.ConnectionString = sDataBaseLocation;
                pplusConn.Open();

                using (SqlCommand cmd = new SqlCommand("Select PKVersion from versions WITH (NOLOCK) where versionid = '" + VersionID.ToString() + "'", pplusConn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = CommandTimeOut;

                    using (SqlDataReader oReader = cmd.ExecuteReader())
                    {
                        if (oReader.Read())
                        {
                            returnValue = oReader.GetInt32(0);
                        }
                        oReader.Close();
                        pplusConn.Close();
                        
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Based on the user retrieve the on-demand XML structure with security parms.  Use the overloaded function to the public function being called.
        /// </summary>
        /// <returns></returns>
        public override string GetUserClientSecurity(Guid clientID)
        {
            // Opens a connection for the current gUserID and returns the merged user, group and
            // client security XML.
            using (SqlConnection pplusConn = GetSqlConnection())
            {
                return GetUserClientSecurity(pplusConn, gUserID, clientID);
            }
        }

        /// <summary>
        /// Based on the user and connection retrieve the on-demand XML structure with security parms.
        /// </summary>
        /// <param name="conn">SqlConnection object</param>
        /// <param name="userID">User's Guid UserID</param>
        /// <param name="clientID"></param>
        /// <returns></returns>
        private string GetUserClientSecurity(SqlConnection conn, Guid userID, Guid clientID)
        {
            // Three layers are read separately: user XML, group XML, and client XML for this
            // client.
            string user_XML_Security;
            string group_XML_Security;
            string client_XML_Security;
            string merger;

            // start with the non-client specific security
            user_XML_Security = GetUserSecurityXML(conn, userID);

            // then layer on the group security
            group_XML_Security = GetGroupSecurityXML(conn, userID);

            // finally, layer in any client specific restrictions

            client_XML_Security = GetClientSecurityXML(clientID, conn);

            // Group and client XML are merged first, and that result is then merged with the user
            // XML. Swapping these two merges changes which XML each merge receives as its base.
            XMLMerger clientGroupMerger = new XMLMerger(group_XML_Security, client_XML_Security);
            merger = clientGroupMerger.MergeXML();
            //Now, merge user specific security onto the group/client security
            XMLMerger clientGroupUserMerger = new XMLMerger(merger, user_XML_Security);
            return clientGroupUserMerger.MergeXML();
        }

        #endregion

        /// <summary>
        /// Execute custom store procedure on Project SQL save
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="parameterValue"></param>
        /// <param name="pplusConn"></param>

        private void ExecuteCustomStoredProcedureOnProjectSQLSave(int projectID, int parameterValue, SqlConnection pplusConn)
        {
            // Held for the whole call so the custom procedure never runs concurrently with other
            // locked methods on this instance.
            lock( m_oLockObject )
            {
                // With no configuration, or no procedure name configured, the method does nothing
                // and runs no command.
                if (AppConfig == null || String.IsNullOrEmpty(AppConfig.CustomStoredProcedureToExecuteOnProjectSQLSave))
                {
                    return;
                }
 
                // The procedure name comes straight from configuration; pplusConn must be open for
                // ExecuteNonQuery.
                SqlCommand cmd = new SqlCommand(AppConfig.CustomStoredProcedureToExecuteOnProjectSQLSave, pplusConn);

                cmd.CommandType = CommandType.StoredProcedure;

                // The procedure receives @ProjectID and @CustomParam from the caller's arguments.
                cmd.Parameters.AddWithValue("@ProjectID", projectID);
                cmd.Parameters.AddWithValue("@CustomParam", parameterValue);
                cmd.CommandTimeout = CommandTimeOut;
                cmd.ExecuteNonQuery();
            }
        }

		#region updateProjectName
       
        /// <summary>
        /// Version of UpdateProject with Stored Proc)
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="projectName"></param>
        /// <returns></returns>
        public override bool UpdateProjectName(int projectID, string projectName)
        {
            // When project data is kept per opportunity, no rename is stored and the method
            // reports success.
            if (m_oAppConfig != null && m_oAppConfig.ProjectLevelDataForOpportunities)
            {
                return true;
            }

            // An empty or null name, an unchanged name and a failed save all return false.
            lock (m_oLockObject)
            {
                bool returnValue = false;

                if (!String.IsNullOrEmpty(projectName))
                {
                    // If the loaded name already equals projectName, nothing is written and the
                    // result stays false, the same as a failed save.
                    ProjectData project = LoadProject(projectID);

                    //Optimization.. Do not save if the Project Name hasn't changed..
                    if (project.ProjectName != projectName)
                    {
                        project.ProjectName = projectName;
                        // A separate connection from the one LoadProject used; it is disposed when
                        // the rename finishes.
                        using (SqlConnection pplusConn = GetSqlConnection())
                        {
                            // @ProjectID is declared in the initializer, and the other parameters
                            // are added after it. The indexes 0, 1 and 2 used below depend on that
                            // order of adds.
                            using (SqlCommand cmd = new SqlCommand("UpdateProjectName", pplusConn)
                                {
                                    CommandType = CommandType.StoredProcedure,
                                    Parameters = { { "@ProjectID", SqlDbType.Int } }
                                })
                            {
                                cmd.Parameters[0].Value = projectID;
                                // The name parameter uses the varchar type GetVarCharType returns
                                // for this connection string.
                                cmd.Parameters.Add("@ProjectName", ZALDETIA.ParadigmPlus.DetermineI18NStatus.GetVarCharType(ConnectionString));
                                cmd.Parameters[1].Value = projectName;
                                cmd.Parameters.Add("@HashCode", SqlDbType.Int);
                                // The hash is taken after ProjectName is updated, so it reflects
                                // the renamed project object.
                                cmd.Parameters[2].Value = project.GetHashCode();
                                cmd.CommandTimeout = CommandTimeOut;
                                // The procedure is expected to return a row whose first column is
                                // ProjectName. The null check reads that column by name, and the
                                // value is read by index 0.
                                using (SqlDataReader oReader = cmd.ExecuteReader())
                                {
                                    if (oReader.Read())
                                    {
                                        if (oReader["ProjectName"] != DBNull.Value)
                                        {
                                            // Success means the stored name equals the requested
                                            // one exactly, using case-sensitive ordinal string
                                            // equality.
                                            returnValue = (oReader.GetString(0) == projectName);
                                        }
                                        else
                                        {
                                            returnValue = false;
                                        }
                                    }
                                    else
                                    {
                                        returnValue = false;
                                    }
                                }
                            }
                        }
                    }
                }

                return returnValue;
            }
        }

        #endregion   


        #region AddOrSaveProject

        /// <summary>
        /// Loads the project config questions and their available answers.
        /// </summary>
        /// <returns></returns>
        //Locked to avoid multithreading and sequencing issues when saving.
        public override ProjectConfigQuestionList LoadProjectQuestionsConfig()
        {
            // Question and answer loads run under m_oLockObject so they cannot interleave with
            // other locked saves.
            lock (m_oLockObject)
            {
                ProjectConfigQuestionList oQuestionList = new ProjectConfigQuestionList();


                // Both readers share one connection. The first reader is disposed before the
                // second command executes, because a connection without MARS allows only one open
                // reader.
                using (SqlConnection pplusConn = GetSqlConnection())
                {
                    //Load the business segment marketing questions
                    using (SqlDataReader oReader = new SqlCommand("LoadProjectConfigQuestions", pplusConn)
                    {
                        CommandType = CommandType.StoredProcedure,
                        CommandTimeout = CommandTimeOut
                    }.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            // Columns are read by position: 0 ID, 1 DisplayOrder, 2 Display, 3
                            // ReadOnly, 4 QuestionType, 5 BusinessSegment, 6 Required, 7 Deleted.
                            // The ++icount runs inside each test, so the index advances even for
                            // NULL columns and stays aligned.
                            int icount = 0;

                            ProjectConfigQuestion question = new ProjectConfigQuestion();
                            if (oReader[icount] != DBNull.Value)
                            {
                                question.ID = oReader.GetInt32(icount);
                            }

                            if (oReader[++icount] != DBNull.Value)
                            {
                                question.DisplayOrder = oReader.GetInt32(icount);
                            }

                            if (oReader[++icount] != DBNull.Value)
                            {
                                question.Display = oReader.GetString(icount);
                            }

                            if (oReader[++icount] != DBNull.Value)
                            {
                                question.ReadOnly = oReader.GetBoolean(icount);
                            }

                            if (oReader[++icount] != DBNull.Value)
                            {
                                // QuestionType is read as a byte column and cast through int to
                                // ProjectQuestionType.
                                question.QuestionType = (ProjectQuestionType)((int)oReader.GetByte(icount));
                            }

                            if (oReader[++icount] != DBNull.Value)
                            {
                                question.BusinessSegment = oReader.GetInt32(icount);
                            }

                            if (oReader[++icount] != DBNull.Value)
                            {
                                question.Required = oReader.GetBoolean(icount);
                            }

                            if (oReader[++icount] != DBNull.Value)
                            {
                                question.Deleted = oReader.GetBoolean(icount);
                            }
                            
                            // Deleted questions are still added to the list, with Deleted set.
                            oQuestionList.Add(question);
                        }
                    }

                    //Load the business segment marketing answers
                    using (SqlDataReader oReader = new SqlCommand("LoadProjectConfigAnswers", pplusConn)
                    {
                        CommandType = CommandType.StoredProcedure,
                        CommandTimeout = CommandTimeOut
                    }.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            // Answer columns by position: 0 QuestionID, 1 AnswerID, 2 AnswerValue,
                            // 3 Deleted.
                            int icount = 0;

                            bool bFound = false;
                            ProjectConfigQuestion oQuestion = null;

                            ProjectConfigAnswer answer = new ProjectConfigAnswer();
                            if (oReader[icount] != DBNull.Value)
                            {
                                answer.QuestionID = oReader.GetInt32(icount);
                            }

                            if (oReader[++icount] != DBNull.Value)
                            {
                                answer.AnswerID = oReader.GetInt32(icount);
                            }

                            if (oReader[++icount] != DBNull.Value)
                            {
                                answer.AnswerValue = oReader.GetString(icount);
                            }

                            if (oReader[++icount] != DBNull.Value)
                            {
                                answer.Deleted = oReader.GetBoolean(icount);
                            }

                            // Each answer triggers a linear search of the loaded questions for a
                            // matching ID.
                            foreach (ProjectConfigQuestion QuestionObject in oQuestionList)
                            {
                                if (QuestionObject.ID == answer.QuestionID)
                                {
                                    bFound = true;
                                    oQuestion = QuestionObject;
                                    break;
                                }
                            }

                            // Answers whose question was not loaded, or whose question is of Text
                            // type, are dropped. Deleted answers are kept with Deleted set.
                            if (bFound && oQuestion.QuestionType != ProjectQuestionType.Text)
                            {
                                oQuestion.AvailableAnswers.Add(answer);
                            }

                        }
                    }
                }

                // Questions come back in the procedure's row order, each with the answers that
                // followed the rules above.
                return oQuestionList;
            }
        }

        /// <summary>
        /// Adds or saves the ProjectData.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="projectID"></param>
        /// <param name="lastServerUpdate"></param>
        /// <returns></returns>
        public override bool AddOrSaveProject(ProjectData project, out int projectID, DateTime lastServerUpdate)
        {
            // Opens a connection, delegates to the overload that takes one, and disposes it on
            // return. projectID is assigned by that overload.
            using (SqlConnection pplusConn = GetSqlConnection())
            {
                return AddOrSaveProject(project, out projectID, lastServerUpdate, pplusConn);
            }            
        }

        #endregion
    }
}
